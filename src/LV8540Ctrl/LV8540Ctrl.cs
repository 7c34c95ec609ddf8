using System;
using System.Collections;
using System.Windows.Forms;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.Instruments.LV8540Ctrl
{
    /// <summary>
    /// The LV8540 control application: one per process, started by the host through IInstrument.
    /// </summary>
    public class LV8540Ctrl : LVApp
    {
        public static LV8540Ctrl GetApp()
        {
            return (LV8540Ctrl)LVApp.GetApp(typeof(LV8540Ctrl));
        }

        public new LV8540CtrlModule Module
        {
            get { return (LV8540CtrlModule)base.Module; }
        }

        public IFactory AcqFactory
        {
            get { return Module.AcqFactory; }
        }

        /// <summary>
        /// Hands the host the data-table settings of the meters now shown.
        /// </summary>
        public void SendSettingsForDataTableChanged()
        {
            string instrument = null;
            string instrumentName = null;
            ArrayList setting = new ArrayList();

            ((LV8540CtrlModuleForm)MainForm).GetTableSetting(ref instrument, ref instrumentName, ref setting);
            SendTableSetting(instrument, instrumentName, setting);
        }

        /// <summary>
        /// Builds the module and its window, starts the acquisition thread and shows the window;
        /// the module is disposed once the window has closed.
        /// </summary>
        public override void Start(IntPtr hParent, int port)
        {
            base.Start(hParent, port);
            LV8540CtrlModule module = new LV8540CtrlModule(hParent, null, port);
            base.Module = module;
            module.Initialize();
            MainForm = module.ModuleForm;
            module.StartThreads();
            MainForm.FormClosed += delegate { module.Dispose(); };
            MainForm.Show();
        }
    }
}
