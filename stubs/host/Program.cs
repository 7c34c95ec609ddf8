// Stand-in for the host program that loads the LV8540Ctrl plug-in: it publishes the acquisition
// server, gets the app and the window proxy from LV8540CtrlFactory, starts the app, runs the
// window's message loop and reads typed host commands on another thread (see README).
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using RaltaLia;
using RaltaLia.Acq;
using RaltaLia.Instruments.LV8540Ctrl;
using RaltaLia.LVDacEms.LVEmsCommon;

static class Program
{
    static IWindowsFormProxy proxy;
    static Form window;

    [STAThread]
    static void Main(string[] args)
    {
        int port = AcqServer.Publish(out AcqServer server);
        LV8540CtrlFactory factory = new LV8540CtrlFactory();
        LVApp app = (LVApp)factory.CreateInstance(typeof(IInstrument), null);
        if (Array.IndexOf(args, "--qc") >= 0)
            app.ProgramMode = LVApp.ExecutingMode.QCMode;
        app.TableSettingChanged += delegate (string instrument, string name, ArrayList setting)
        {
            Console.WriteLine("host: data-table settings from " + instrument + " (" + name + ")");
            foreach (LVRecordSetting s in setting)
                Console.WriteLine("host:   " + s.Description + " [" + s.Units + "]");
        };
        app.StateSaved += delegate { Console.WriteLine("host: SaveState"); };

        ((IInstrument)app).Start(IntPtr.Zero, port);
        window = app.MainForm;
        proxy = (IWindowsFormProxy)factory.CreateInstance(typeof(IWindowsFormProxy), null);
        Console.WriteLine("host: started on port " + port + "; commands: units N, language CODE, table, save FILE, load FILE, packages N, stop, close");
        new Thread(ReadCommands) { IsBackground = true }.Start();
        Application.Run(window);
        Console.WriteLine("host: window closed");
    }

    static void ReadCommands()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, 2);
            try
            {
                Run(w[0], w.Length > 1 ? w[1] : "");
            }
            catch (Exception e)
            {
                Console.WriteLine("host: " + w[0] + " failed: " + e.Message);
            }
        }
    }

    static void Run(string command, string arg)
    {
        switch (command)
        {
            case "units":
                proxy.UnitsChanged(int.Parse(arg));
                Console.WriteLine("host: UnitsChanged " + arg);
                break;
            case "language":
                proxy.SetLanguage(arg);
                Console.WriteLine("host: SetLanguage " + arg);
                break;
            case "table":
                string instrument = "", name = "";
                ArrayList setting = new ArrayList(), data = new ArrayList();
                proxy.GetTableSetting(ref instrument, ref name, ref setting);
                proxy.GetTableData(ref data);
                Console.WriteLine("host: table " + instrument + " (" + name + ")");
                for (int i = 0; i < setting.Count; i++)
                    Console.WriteLine("host:   " + ((LVRecordSetting)setting[i]).Description + " [" + ((LVRecordSetting)setting[i]).Units + "] = " + ((LVRecordData)data[i]).Value);
                break;
            case "save":
                using (FileStream f = File.Create(arg))
                    new BinaryFormatter().Serialize(f, proxy.GetSettings());
                Console.WriteLine("host: GetSettings saved to " + arg);
                break;
            case "load":
                using (FileStream f = File.OpenRead(arg))
                    proxy.SetSettings((IEmsSerializable)new BinaryFormatter().Deserialize(f), "");
                Console.WriteLine("host: SetSettings from " + arg);
                break;
            case "packages":
                proxy.AvailablePackages(new int[0], int.Parse(arg));
                Console.WriteLine("host: AvailablePackages " + arg);
                break;
            // The two calls the plug-in does not move to its window's thread come from the host's
            // window thread, as in a host whose message loop runs the plug-in's window.
            case "stop":
                window.Invoke(new MethodInvoker(proxy.Stop8540));
                Console.WriteLine("host: Stop8540");
                break;
            case "close":
                window.Invoke(new MethodInvoker(proxy.Close));
                Console.WriteLine("host: Close");
                break;
            default:
                Console.WriteLine("host: unknown command " + command);
                break;
        }
    }
}
