// Stand-in for the maker's meter control (RaltaLia.Windows.Forms): a meter shows its description,
// its value in its precision and the units of its meter type (function > mode > units); its
// context menu's Reset raises MeterSettingChanged.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
    public enum DeviceType { Text, MeterMini, PL }
    public enum DisplayState { Normal }
    public enum DragType { Spherical }
    public enum ButtonTypeEnum { Reset }

    /// <summary>The units a meter mode shows, one label per display device.</summary>
    public abstract class MeterUnits
    {
        private readonly ArrayList labels = new ArrayList();

        protected void AddUnit(string number, string label, DeviceType device, bool isDefault)
        {
            if (device == DeviceType.Text)
                labels.Add(label);
        }

        /// <summary>The label of the current unit on the text display.</summary>
        public string CurrentSingleUnit
        {
            get { return labels.Count > 0 ? (string)labels[0] : ""; }
        }

        public abstract double Convert(double val, int unitFrom, int unitTo);
    }

    public abstract class MeterMode
    {
        private readonly ArrayList units = new ArrayList();

        protected abstract void InitMode();

        protected void AddMode(string name, MeterUnits meterUnits, bool isDefault)
        {
            units.Add(meterUnits);
        }

        public MeterUnits CurrentUnits
        {
            get { return (MeterUnits)units[0]; }
        }
    }

    public class LVMeterFunction
    {
        private readonly Hashtable modes = new Hashtable();

        protected void AddFunction(string name, int index, MeterMode mode)
        {
            modes[index] = mode;
        }

        public int CurrentFunctionIndex { get; set; }

        public MeterMode CurrentMode
        {
            get { return (MeterMode)modes[CurrentFunctionIndex]; }
        }
    }

    public class LVMeterType
    {
        public LVMeterType(string description, int index, LVMeterFunction function)
        {
            Function = function;
        }

        public LVMeterFunction Function { get; }
    }

    public class MeterEventArgs : EventArgs
    {
        public MeterEventArgs(ButtonTypeEnum buttonType)
        {
            ButtonType = buttonType;
        }

        public ButtonTypeEnum ButtonType { get; }
    }

    public class Meter : UserControl
    {
        public enum Range { Metric }

        public delegate void MeterSettingChangedHandler(object sender, MeterEventArgs e);

        private double value;
        private string precision = "#0.0";
        private string description = "";
        private LVMeterType meterType;

        public Meter()
        {
            DoubleBuffered = true;
            BackColor = Color.Black;
            ForeColor = Color.Lime;
            ContextMenu = new ContextMenu(new[] { new MenuItem("Reset", delegate { MeterSettingChanged?.Invoke(this, new MeterEventArgs(ButtonTypeEnum.Reset)); }) });
        }

        public event MeterSettingChangedHandler MeterSettingChanged;

        public bool Active { get; set; }
        public Range AnalogRange { get; set; }
        public int AnalogValue { get; set; }
        public bool Clipping { get; set; }
        public double DigitalValMax { get; set; }
        public double DigitalValMin { get; set; }
        public DisplayState DisplayState { get; set; }
        public DeviceType DisplayType { get; set; }
        public bool IsEditable { get; set; }
        public bool IsMeteringEms { get; set; }
        public string MeterFunction { get; set; }
        public string MeterName { get; set; }

        /// <summary>The current mode of the meter type's function.</summary>
        public MeterMode Modes
        {
            get { return meterType.Function.CurrentMode; }
        }

        public LVMeterType MeterType
        {
            get { return meterType; }
            set { meterType = value; Redraw(); }
        }

        public string Description
        {
            get { return description; }
            set { description = value; Redraw(); }
        }

        public string Precision
        {
            get { return precision; }
            set { precision = value; Redraw(); }
        }

        /// <summary>Settable from any thread; the display follows on the control's thread.</summary>
        public double Value
        {
            get { return value; }
            set { this.value = value; Redraw(); }
        }

        private void Redraw()
        {
            if (!IsHandleCreated || IsDisposed)
                return;
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(Invalidate));
            else
                Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string units = meterType == null ? "" : Modes.CurrentUnits.CurrentSingleUnit;
            using (Brush brush = new SolidBrush(ForeColor))
            using (Font big = new Font(Font.FontFamily, 16f, FontStyle.Bold))
            {
                e.Graphics.DrawString(description, Font, brush, 4, 4);
                e.Graphics.DrawString(value.ToString(precision), big, brush, 4, 30);
                e.Graphics.DrawString(units, Font, brush, 4, 70);
            }
        }
    }
}
