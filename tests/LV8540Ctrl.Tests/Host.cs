using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RaltaLia;
using RaltaLia.Acq;
using RaltaLia.Instruments.LV8540Ctrl;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LV8540Ctrl.Tests
{
    /// <summary>
    /// Does the host's part: publishes the acquisition server, gets the app and the proxy from the
    /// factory and starts the app on a window thread of its own.
    /// </summary>
    public sealed class Host : IDisposable
    {
        private static AcqServer server;
        private static int port;
        private readonly Thread gui;

        public Host(bool qc = false)
        {
            if (server == null)
            {
                port = AcqServer.Publish(out server);
                // Images.cs loads the pictures from en/ beside the entry program, here the test
                // platform's host.
                string en = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "en");
                Directory.CreateDirectory(en);
                File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Host).Assembly.Location), "en", "LV8540Ctrl.ExternalRes.dll"), Path.Combine(en, "LV8540Ctrl.ExternalRes.dll"), true);
            }
            Device.Log.Clear();
            Factory = new LV8540CtrlFactory();
            App = (LVApp)Factory.CreateInstance(typeof(IInstrument), null);
            App.ProgramMode = qc ? LVApp.ExecutingMode.QCMode : LVApp.ExecutingMode.NormalMode;
            ManualResetEvent ready = new ManualResetEvent(false);
            Exception failure = null;
            gui = new Thread(() =>
            {
                try
                {
                    ((IInstrument)App).Start(IntPtr.Zero, port);
                }
                catch (Exception e)
                {
                    failure = e;
                    ready.Set();
                    return;
                }
                Form = (LV8540CtrlModuleForm)App.MainForm;
                Application.Idle += delegate { ready.Set(); };
                Application.Run(Form);
            });
            gui.SetApartmentState(ApartmentState.STA);
            gui.Start();
            ready.WaitOne(20000);
            if (failure != null)
                throw new Exception("start failed", failure);
            Proxy = (IWindowsFormProxy)Factory.CreateInstance(typeof(IWindowsFormProxy), null);
        }

        public LV8540CtrlFactory Factory { get; }
        public LVApp App { get; }
        public LV8540CtrlModuleForm Form { get; private set; }
        public IWindowsFormProxy Proxy { get; }
        public LV8540Device Device { get { return server.Device; } }
        public bool WindowThreadEnded { get { return gui.Join(5000); } }

        public T Ui<T>(Func<T> f)
        {
            return (T)Form.Invoke(f);
        }

        public void Ui(Action a)
        {
            Form.Invoke(a);
        }

        /// <summary>Clicks the menu item at the path of indexes, on the window's thread.</summary>
        public void Click(params int[] path)
        {
            Ui(() => Item(path).PerformClick());
        }

        public MenuItem Item(params int[] path)
        {
            Menu menu = Form.Menu;
            foreach (int i in path)
                menu = menu.MenuItems[i];
            return (MenuItem)menu;
        }

        /// <summary>Waits until the condition holds, up to five seconds.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
            return condition();
        }

        public void Dispose()
        {
            if (!Form.IsDisposed && Form.IsHandleCreated)
                Ui(() => Form.Close());
            gui.Join(5000);
        }
    }
}
