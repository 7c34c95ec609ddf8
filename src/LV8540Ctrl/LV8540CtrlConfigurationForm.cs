/*
 * A fixed-size dialog with four radio buttons, created in code, chooses one of four unit systems.
 * SetUnits checks the current one, and the captions are translated when the form loads. Apply
 * sends the checked index to the app's main form and closes; Cancel or Escape only closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RaltaLia.Windows.Forms;

namespace RaltaLia.Instruments.LV8540Ctrl
{
    /// <summary>
    /// Tools > Configuration: the units of the meters and settings. Apply hands the choice to the
    /// main form; Cancel leaves the units as they are.
    /// </summary>
    public class LV8540CtrlConfigurationForm : LVForm
    {
        private GroupBox groupBoxUnits;
        private RadioButton[] radioUnits;
        private Button buttonApply;
        private Button buttonCancel;

        public LV8540CtrlConfigurationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selects the current units (0 to 3, in the order of LVEmsGlobal.UnitsEnum).
        /// </summary>
        public void SetUnits(int units)
        {
            // Only 0 to 3 are valid; any other value throws IndexOutOfRangeException.
            radioUnits[units].Checked = true;
        }

        public override void OnTranslate(object paramSender, EventArgs paramEvent)
        {
            Type lResType = typeof(Resources.Translation.Strings);
            // Same order as radioUnits: key i captions button i.
            string[] keys = { "UnitsSI", "UnitsSI_PmHP", "UnitsImperial_PmW", "UnitsImperial" };

            LVThreadSafe.SetPropertyFromResKey(this, lResType, "ConfigurationForm", "Text");
            LVThreadSafe.SetPropertyFromResKey(groupBoxUnits, lResType, "ConfigurationUnits", "Text");
            LVThreadSafe.SetPropertyFromResKey(buttonApply, lResType, "Apply", "Text");
            LVThreadSafe.SetPropertyFromResKey(buttonCancel, lResType, "ConfigurationCancel", "Text");
            for (int i = 0; i < radioUnits.Length; i++)
                LVThreadSafe.SetPropertyFromResKey(radioUnits[i], lResType, keys[i], "Text");
            base.OnTranslate(paramSender, paramEvent);
        }

        private void OnApplyClick(object sender, EventArgs e)
        {
            // Gives -1 if no button is checked, and that -1 is passed on as it is.
            int units = Array.FindIndex(radioUnits, r => r.Checked);
            ((LV8540CtrlModuleForm)LV8540Ctrl.GetApp().MainForm).UnitsChanged(units);
            Close();
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            Close();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The buttons sit 24 pixels apart from y=20, so the fourth spans y=92 to 112, inside the
        /// 122-pixel group box they share.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxUnits = new GroupBox();
            this.radioUnits = new RadioButton[4];
            this.buttonApply = new Button();
            this.buttonCancel = new Button();
            this.groupBoxUnits.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxUnits
            // 
            for (int i = 0; i < radioUnits.Length; i++)
            {
                this.radioUnits[i] = new RadioButton();
                this.radioUnits[i].Location = new Point(12, 20 + 24 * i);
                this.radioUnits[i].Size = new Size(300, 20);
                this.radioUnits[i].TabIndex = i;
                this.groupBoxUnits.Controls.Add(this.radioUnits[i]);
            }
            this.groupBoxUnits.Location = new Point(12, 12);
            this.groupBoxUnits.Name = "groupBoxUnits";
            this.groupBoxUnits.Size = new Size(324, 122);
            this.groupBoxUnits.TabIndex = 0;
            this.groupBoxUnits.Text = "Units";
            // 
            // buttonApply
            // 
            this.buttonApply.Location = new Point(180, 144);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new Size(75, 23);
            this.buttonApply.TabIndex = 1;
            this.buttonApply.Text = "Apply";
            this.buttonApply.Click += new EventHandler(this.OnApplyClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(261, 144);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new EventHandler(this.OnCancelClick);
            // 
            // LV8540CtrlConfigurationForm
            // 
            this.AcceptButton = this.buttonApply;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(348, 179);
            this.Controls.Add(this.groupBoxUnits);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LV8540CtrlConfigurationForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Configuration";
            this.groupBoxUnits.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
