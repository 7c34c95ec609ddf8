// Stand-in for the maker's application framework (namespaces RaltaLia and RaltaLia.LVCommon):
// the app base class a host starts, the module base class and the host-facing records.
using System;
using System.Collections;
using System.Windows.Forms;
using RaltaLia.AcqInterfaces;
using RaltaLia.Windows.Forms;

namespace RaltaLia
{
    /// <summary>The one call a host makes to start an instrument.</summary>
    public interface IInstrument
    {
        void Start(IntPtr hParent, int port);
    }

    /// <summary>The host's calls into the instrument window.</summary>
    public interface IWindowsFormProxy
    {
        void Close();
        void SetLanguage(string language);
        void GetTableSetting(ref string instrument, ref string instrumentName, ref ArrayList setting);
        void GetTableData(ref ArrayList data);
        LVDacEms.LVEmsCommon.IEmsSerializable GetSettings();
        void SetSettings(LVDacEms.LVEmsCommon.IEmsSerializable settings, string daiVersion);
        void UnitsChanged(int unitsType);
        void AvailablePackages(int[] packages9063, int packages8540);
        void Stop8540();
    }

    public delegate void TableSettingHandler(string instrument, string instrumentName, ArrayList setting);

    /// <summary>The application's own settings.</summary>
    public class LVAppSettings : Settings.Setting
    {
        public string Language { get; set; }
    }

    /// <summary>Base of an instrument application; one app per type.</summary>
    public abstract class LVApp : IInstrument
    {
        public enum ExecutingMode { NormalMode, QCMode }

        public const string SETTING_LANGUAGE = "Language";

        private static readonly Hashtable apps = new Hashtable();
        private IntPtr wndParent;

        public static LVApp GetApp(Type type)
        {
            lock (apps)
            {
                if (apps[type] == null)
                    apps[type] = Activator.CreateInstance(type);
                return (LVApp)apps[type];
            }
        }

        public Form MainForm { get; set; }
        public LVModule Module { get; set; }
        public LVAppSettings Settings { get; } = new LVAppSettings();
        public ExecutingMode ProgramMode { get; set; }

        /// <summary>Raised with the data-table settings the instrument hands the host.</summary>
        public event TableSettingHandler TableSettingChanged;
        /// <summary>Raised when the instrument asks the host to save its state.</summary>
        public event EventHandler StateSaved;

        public IntPtr GetWndParent()
        {
            return wndParent;
        }

        public virtual void Start(IntPtr hParent, int port)
        {
            wndParent = hParent;
        }

        public void SaveState()
        {
            StateSaved?.Invoke(this, EventArgs.Empty);
        }

        protected void SendTableSetting(string instrument, string instrumentName, ArrayList setting)
        {
            TableSettingChanged?.Invoke(instrument, instrumentName, setting);
        }
    }

    public class LVInstrumentEventArgs : EventArgs
    {
    }

    /// <summary>Holds the forms of an instrument and its acquisition factory.</summary>
    public abstract class LVModule
    {
        protected IFactory mAcqFactory;

        public ArrayList Controls { get; } = new ArrayList();

        public IFactory AcqFactory
        {
            get { return mAcqFactory; }
        }

        public LVModuleForm ModuleForm
        {
            get
            {
                foreach (object o in Controls)
                    if (o is LVModuleForm)
                        return (LVModuleForm)o;
                return null;
            }
        }

        public virtual void Dispose()
        {
            foreach (object o in Controls)
                ((IDisposable)o).Dispose();
            Controls.Clear();
        }

        public abstract void StartInstrument(Type instrument);
        protected abstract void InitializeAcq();
        protected abstract void InitRemotingRelationship(Type[] types, string knownInstrumentName, string channelUri);
        protected abstract void OnInstrumentClosing(LVInstrumentEventArgs e);
        protected abstract void OnInstrumentLoaded(LVInstrumentEventArgs e);
    }

    /// <summary>One column of the host's data table.</summary>
    [Serializable]
    public class LVRecordSetting
    {
        public LVRecordSetting(string instrument, string description, string units)
        {
            Instrument = instrument;
            Description = description;
            Units = units;
        }

        public string Instrument { get; }
        public string Description { get; }
        public string Units { get; }
    }

    /// <summary>One value of the host's data table.</summary>
    [Serializable]
    public class LVRecordData
    {
        public LVRecordData(string instrument, string description, float value)
        {
            Instrument = instrument;
            Description = description;
            Value = value;
        }

        public string Instrument { get; }
        public string Description { get; }
        public float Value { get; }
    }
}

namespace RaltaLia.LVCommon
{
    public interface IInitializable
    {
        int Initialize();
    }
}
