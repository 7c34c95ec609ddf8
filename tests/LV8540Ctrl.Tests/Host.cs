using System;
using System.IO;
using System.Linq;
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
            gui.IsBackground = true;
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

        /// <summary>Clicks the menu item without waiting, for an item that opens a modal window.</summary>
        public void ClickAsync(params int[] path)
        {
            Form.BeginInvoke(new Action(() => Item(path).PerformClick()));
        }

        /// <summary>Opens the menu item's submenu, as the user does before choosing in it.</summary>
        public void Open(params int[] path)
        {
            Ui(() => typeof(MenuItem).GetMethod("OnPopup", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Item(path), new object[] { EventArgs.Empty }));
        }

        /// <summary>A private field of the first commit's code, as the program holds it.</summary>
        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        /// <summary>Calls a private or protected method of an object.</summary>
        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);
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

        /// <summary>
        /// Waits for the modal form of the type named, hands it to read on the window's thread,
        /// then closes it.
        /// </summary>
        public T CloseModal<T>(string typeName, Func<Form, T> read)
        {
            Form modal = null;
            Assert.True(WaitFor(() => (modal = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible && !f.InvokeRequired))) != null));
            T result = Ui(() => read(modal));
            Ui(() => modal.Close());
            return result;
        }

        /// <summary>The caption and text of the message box shown, which is then closed.</summary>
        public string[] CloseMessageBox()
        {
            return CloseModal("MessageBoxForm", f => new[] { f.Text, (string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f) });
        }

        public void Dispose()
        {
            if (!Form.IsDisposed && Form.IsHandleCreated)
                Ui(() => Form.Close());
            gui.Join(5000);
        }
    }
}
