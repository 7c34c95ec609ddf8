/*
 * Adapts the instrument's main form to the host's proxy calls by casting it to
 * LV8540CtrlModuleForm and forwarding each request. The language, table, units and package calls
 * check InvokeRequired and re-enter themselves through Invoke, so the form's work runs on its GUI
 * thread. The close, settings and stop calls forward on the calling thread.
 */
using System;
using RaltaLia.Localization;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.Settings;
using System.Collections;
using System.Windows.Forms;

namespace RaltaLia.Instruments
{
    namespace LV8540Ctrl
    {
        class LV8540CtrlFormProxy : LVAppFormProxy
        {   public LV8540CtrlFormProxy(Form f) : base(f) {}

            /// <summary>
            /// Calls releaseParent on the module form before Close, and keeps that order for every
            /// close made through the proxy.
            /// </summary>
            public override void Close()
            {
                ((LV8540CtrlModuleForm)mInstrumentMainForm).releaseParent();
                mInstrumentMainForm.Close();
            }

            public override void SetLanguage(String language)
            {
                //To ensure to be in the GUI thread
                if (mInstrumentMainForm.InvokeRequired)
                {
                    mInstrumentMainForm.Invoke(new SetLanguageGoodThread(SetLanguage), new object[] { language });
                }
                else
                {
                    // Once the instrument is closing, a language change is dropped. Otherwise both
                    // the localization language and the application's language setting are
                    // updated.
                    if (!mInstrumentIsClosing)
                    {
                        LVLanguage.SetLanguage(language);
                        LV8540Ctrl.GetApp().Settings[LVApp.SETTING_LANGUAGE].Value = language;
                    }
                }
            }

            //table of setting
            public override void GetTableSetting(ref String instrument, ref String instrumentName, ref ArrayList setting)
            {
                if (mInstrumentMainForm.InvokeRequired)
                {
                    // Ref arguments cannot be passed through Invoke directly, so they are packed
                    // into an array. The marshalled call writes its ref results back into that
                    // array, and the lines below copy them out to the caller.
                    object[] param = { instrument, instrumentName, setting };
                    mInstrumentMainForm.Invoke(new GetTableSettingThreadSafe(GetTableSetting), param);
                    instrument = (String)param[0];
                    instrumentName = (String)param[1];
                    setting = (ArrayList)param[2];
                }
                else
                    ((LV8540CtrlModuleForm)mInstrumentMainForm).GetTableSetting(ref instrument, ref instrumentName, ref setting);
            }

            public override void GetTableData(ref ArrayList data)
            {
                if (mInstrumentMainForm.InvokeRequired)
                {
                    // Uses the same array round trip as GetTableSetting, here for the single data
                    // list.
                    object[] param = { data };
                    mInstrumentMainForm.Invoke(new GetTableDataThreadSafe(GetTableData), param);
                    data = (ArrayList)param[0];
                }
                else
                    ((LV8540CtrlModuleForm)mInstrumentMainForm).GetTableData(ref data);
            }
 
            /// <summary>
            /// Builds a fresh serializable object and lets the module fill it from the main form's
            /// 8540 settings.
            /// </summary>
            public override IEmsSerializable GetSettings()
            {
                LV8540CtrlModule lModule = LV8540Ctrl.GetApp().Module;
                LV8540CtrlSerializable value = new LV8540CtrlSerializable();

                LV8540CtrlSettings lLV8540CtrlSettings = ((LV8540CtrlModuleForm)mInstrumentMainForm).Settings8540;
                lModule.GetSettings(ref value, lLV8540CtrlSettings);

                return value;
            }

            public override void SetSettings(IEmsSerializable lv8540CtrlDeserialize, string daiVersion)
            {
                LV8540CtrlModule lModule = LV8540Ctrl.GetApp().Module;
                LV8540CtrlSettings lLV8540CtrlSettings = ((LV8540CtrlModuleForm)mInstrumentMainForm).Settings8540;
                // The cast requires the deserialized object to be an LV8540CtrlSerializable; the
                // module then applies it to the main form's settings.
                lModule.SetSettings((LV8540CtrlSerializable)lv8540CtrlDeserialize, lLV8540CtrlSettings);
            }


            public override void UnitsChanged(int unitsType)
            {
                //To ensure to be in the GUI thread
                if (mInstrumentMainForm.InvokeRequired)
                {
                    // Re-enters with the same argument on the GUI thread, where the else branch
                    // does the actual forwarding.
                    mInstrumentMainForm.Invoke(new UnitsChangedThreadSafe(UnitsChanged), new object[] { unitsType });
                }
                else
                    ((LV8540CtrlModuleForm)mInstrumentMainForm).UnitsChanged(unitsType);
            }

            public override void AvailablePackages(int[] packages9063, int packages8540)
            {
                //To ensure to be in the GUI thread
                if (mInstrumentMainForm.InvokeRequired)
                {
                    mInstrumentMainForm.Invoke(new AvailablePackagesThreadSafe(AvailablePackages), new object[] { packages9063, packages8540 });
                }
                else
                    ((LV8540CtrlModuleForm)mInstrumentMainForm).AvailablePackages(packages9063, packages8540);
            }

            public override void Stop8540()
            {
                ((LV8540CtrlModuleForm)mInstrumentMainForm).Stop8540();
            }
        }
    }
}
