// Stand-in for the maker's LVDacEms common library (RaltaLia.LVDacEms, .LVEmsCommon, .LVEms8540):
// the device interface, its enumerations and the base classes of an instrument's factory and proxy.
using System;
using System.Collections;
using System.Windows.Forms;

namespace RaltaLia.LVDacEms
{
    public enum LVAcqDataType
    {
        LVAcqDataTypeLv8540
    }
}

namespace RaltaLia.LVDacEms.LVEmsCommon.LVEms8540
{
    public enum Function
    {
        Speed, Torque, Brake, TorqueSpeed, ExtPowerCtrl, Torque2Quad, CSPrimeMoverCW, CSPrimeMoverCCW
    }

    public enum Power
    {
        Off, Start, Stop
    }
}

namespace RaltaLia.LVDacEms.LVEmsCommon
{
    using RaltaLia.LVDacEms.LVEmsCommon.LVEms8540;

    public enum StartStopStatus
    {
        Off = 0,
        Start = 1,
        Stop = 2,
        START = Start,
        STOP = Stop
    }

    public class LVEmsGlobal
    {
        public enum UnitsEnum
        {
            METRIC = 0,
            METRIC_HP = 1,
            IMPERIAL = 2,
            IMPERIAL_HP = 3
        }
    }

    /// <summary>The LV8540 device as the acquisition server serves it.</summary>
    public interface IEmsDaiController
    {
        void Start8540();
        void Close8540();
        void Set8540Function(Function function);
        void Set8540StartStop(Power status);
        void Set8540Speed(float speed);
        void Set8540Torque(float torque);
        void Refresh8540();
    }

    /// <summary>Marks what an instrument hands the host to save.</summary>
    public interface IEmsSerializable
    {
    }

    public abstract class LVAppFactory
    {
        public abstract object CreateInstance(Type interfaceType, object[] args);
    }

    /// <summary>Base of the host's proxy into an instrument's main form.</summary>
    public abstract class LVAppFormProxy : IWindowsFormProxy
    {
        protected delegate void SetLanguageGoodThread(string language);
        protected delegate void GetTableSettingThreadSafe(ref string instrument, ref string instrumentName, ref ArrayList setting);
        protected delegate void GetTableDataThreadSafe(ref ArrayList data);
        protected delegate void UnitsChangedThreadSafe(int unitsType);
        protected delegate void AvailablePackagesThreadSafe(int[] packages9063, int packages8540);

        protected Form mInstrumentMainForm;
        protected bool mInstrumentIsClosing;

        protected LVAppFormProxy(Form f)
        {
            mInstrumentMainForm = f;
            f.FormClosing += delegate { mInstrumentIsClosing = true; };
        }

        public abstract void Close();
        public abstract void SetLanguage(string language);
        public abstract void GetTableSetting(ref string instrument, ref string instrumentName, ref ArrayList setting);
        public abstract void GetTableData(ref ArrayList data);
        public abstract IEmsSerializable GetSettings();
        public abstract void SetSettings(IEmsSerializable settings, string daiVersion);
        public abstract void UnitsChanged(int unitsType);
        public abstract void AvailablePackages(int[] packages9063, int packages8540);
        public abstract void Stop8540();
    }
}
