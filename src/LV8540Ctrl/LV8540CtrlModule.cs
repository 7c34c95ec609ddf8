/*
 * Hosts the 8540 control panel in the parent window and feeds it live acquisition data. The
 * constructor gets a remoting proxy for the acquisition factory. StartThreads then builds an
 * LVAcqClient around InitializeData, which creates a provider for LV8540Data, and UpdateData,
 * which passes each batch's first channel to the module form. Dispose stops that client thread.
 * LV8540CtrlSerializableHelper's constructors save and restore the settings.
 */
using RaltaLia.Acq;
using RaltaLia.AcqInterfaces;
using RaltaLia.LVCommon;
using System;
using System.Windows.Forms;
using System.Diagnostics;
using RaltaLia.LVDacEms.LVEmsCommon;


namespace RaltaLia.Instruments.LV8540Ctrl
{
    public class LV8540CtrlModule : LVModule, IInitializable
    {
        protected LV8540CtrlModuleForm moduleForm;
        protected IntPtr mParentWindow;
        IAcqClient acqClient;
        LV8540Data _8540Data;

        #region constructor

        public LV8540CtrlModule(IntPtr hParent, LV8540CtrlSettings settings, int port)
        {
            mParentWindow = hParent;
            // Activator.GetObject only builds a .NET remoting proxy for the well-known object at
            // this local TCP URI; nothing is contacted until one of its members is called.
            mAcqFactory = (IFactory)Activator.GetObject(typeof(IFactory),
                "tcp://localhost:" + port + "/LVDacEmsAcq.rem");
        }
        /// <summary>
        /// acqClient exists only after StartThreads, so a module disposed before that call has no
        /// thread to stop.
        /// </summary>
        public override void Dispose()
        {
            if (acqClient != null)
                ((LVAcqClient)acqClient).StopThread();
            base.Dispose();
        }

        #endregion constructor

        #region public methods
        public virtual int Initialize()
        {
            this.Controls.Add(new LV8540CtrlModuleForm(mParentWindow));
            return 0;
        }

        public virtual void OnSettingsChanged(object sender, EventArgs args)
        {
        }
        public void GetSettings(ref LV8540CtrlSerializable lv8540CtrlSerialize, LV8540CtrlSettings settings)
        {
            // The helper's ref constructor does the copy into the serializable object at once, so
            // the helper instance itself can be discarded.
            new LV8540CtrlSerializableHelper(ref lv8540CtrlSerialize, settings);
        }
        public void SetSettings(LV8540CtrlSerializable lv8540CtrlDeserialize, LV8540CtrlSettings settings)
        {
            // When called off the UI thread, the helper queues the copy with BeginInvoke, so the
            // settings may not be applied yet when this returns.
            new LV8540CtrlSerializableHelper(lv8540CtrlDeserialize, settings);

        }
        /// <summary>
        /// Start specified instrument
        /// </summary>
        /// <param name="instrument"> Type of instrument to start </param>
        public override void StartInstrument(Type instrument)
        {
        }
        /// <summary>
        /// Start the reception of AcqData
        /// </summary>
        public void StartThreads()
        {
            // InitializeData supplies the data provider and UpdateData receives each batch;
            // reception begins only after ResumeThread.
            acqClient = new LVAcqClient(new InitializeAcq(InitializeData), new UpdateData(UpdateData));
            ((LVAcqClient)acqClient).ResumeThread();
        }
        public void ShowKnob(bool show)
        {
            ((LV8540CtrlModuleForm)(ModuleForm)).MeterPanel.ShowKnob(show);
        }
        public void EnableButtons(bool enable)
        {
            ((LV8540CtrlModuleForm)(ModuleForm)).MeterPanel.EnableButtons(enable);
        }
        #endregion public methods

        #region protected methods
        protected override void InitializeAcq()
        {
        }
        protected IAcqDataProvider InitializeData()
        {
            LV8540Ctrl _8540Instrument = (LV8540Ctrl)LVApp.GetApp(typeof(LV8540Ctrl));
            LVBasicAcqDataProvider acqData = null;
            // The factory comes from the running LV8540Ctrl application, not from the mAcqFactory
            // proxy set in the constructor.
            IFactory acqFactory = _8540Instrument.AcqFactory;
            acqData = (LVBasicAcqDataProvider)acqFactory.CreateMultiInstance(typeof(LVBasicAcqDataProvider), 0, null);
            // Registers LV8540Data as the expected data type, which is what lets UpdateData cast
            // each received element to it.
            acqData.InitDataReception(typeof(LV8540Data), 1);

            return acqData;

        }
        protected void UpdateData(LVAcqData[] aData)
        {
            // A null or empty batch leaves the stored data and the display unchanged.
            if (aData == null || aData.Length == 0)
                return;
            // Only the first element of the batch is used, and only its first channel, read as a
            // float array, reaches the form.
            _8540Data = (LV8540Data)aData[0];
            System.Collections.ArrayList channels = _8540Data.GetAllChannels();
            try
            {
                ((LV8540CtrlModuleForm)ModuleForm).UpdateData((float[])channels[0]);
            }
            catch
            {
                // Any failure in the cast or the form update is written to the trace and
                // swallowed, so the acquisition callback keeps running.
                Trace.Write("Erreur dans le refresh des données");
            }            

        }
        protected override void InitRemotingRelationship(Type[] types, string knownInstrumentName, string channelUri)
        {
        }
        #region Unused
        protected override void OnInstrumentClosing(LVInstrumentEventArgs e){}
        protected override void OnInstrumentLoaded(LVInstrumentEventArgs e){}
        #endregion Unused
        #endregion protected methods

    }
}
