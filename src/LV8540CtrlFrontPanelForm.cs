/*
 * Fixed, always-on-top window that shows a zoomed picture of the 8540 front panel. It reads the
 * 8540 settings from the main form when it is constructed, so that form must exist first. It
 * reloads the same picture on each LdType change and on each translation, and updates the window
 * title at the same time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RaltaLia.Windows.Forms;
using RaltaLia.Settings;

namespace RaltaLia.Instruments
{
    namespace LV8540Ctrl
    {
        public class LV8540CtrlFrontPanelForm : LVForm
        {
            LV8540CtrlSettings settings;
            private IContainer components = null;
            private PictureBox pictureDiagram;

            public LV8540CtrlFrontPanelForm()
            {
                InitializeComponent();

                pictureDiagram.Image = Resources.Translation.Images.Facade_8540_USB;

                settings = ((LV8540CtrlModuleForm)LV8540Ctrl.GetApp().MainForm).Settings8540;
                settings["LdType"].SettingsChanged += new SettingsHandler(OnSettingsChanged);
            }

            public Image Picture
            {
                get { return pictureDiagram.Image; }
                set { pictureDiagram.Image = value; }
            }

            public override void OnTranslate(Object paramSender, EventArgs paramEvent)
            {
                Type lResType = typeof(Resources.Translation.Strings);

                // Reads the window title from the FormFrontPanel resource in the current language,
                // replacing the designer's default text.
                Windows.Forms.LVThreadSafe.SetPropertyFromResKey(this, lResType, "FormFrontPanel", "Text");
                Picture = Resources.Translation.Images.Facade_8540_USB;

                base.OnTranslate(paramSender, paramEvent);
            }

            /// <summary>
            /// A close by the user is cancelled and the form is hidden instead, so the instance
            /// survives for later Show calls; any other close (owner, application exit, shutdown)
            /// goes ahead.
            /// </summary>
            protected override void OnFormClosing(FormClosingEventArgs e)
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    this.Hide();
                }
                // The base handler still runs after a cancel, so it sees Cancel already set to
                // true.
                base.OnFormClosing(e);
            }

            /// <summary>
            /// Only LdType changes refresh the picture; any other setting name is ignored.
            /// </summary>
            private void OnSettingsChanged(object obj, SettingEventArgs args)
            {
                switch (args.Setting.Name)
                {
                    case "LdType":
                        SelectImageFromLdType();
                        break;

                }
            }

            /// <summary>
            /// Every LdType value gets the same front panel image, so a change only reloads that
            /// picture.
            /// </summary>
            private void SelectImageFromLdType()
            {
                Picture = Resources.Translation.Images.Facade_8540_USB;
            }

            protected override void Dispose(bool disposing)
            {
                // Disposes the designer container only on explicit disposal and only when one
                // exists, then lets the base form release the rest.
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

            #region Windows Form Designer generated code

            private void InitializeComponent()
            {
                this.pictureDiagram = new PictureBox();
                ((ISupportInitialize)(this.pictureDiagram)).BeginInit();
                this.SuspendLayout();
                // 
                // pictureDiagram
                // 
                this.pictureDiagram.BackColor = SystemColors.Window;
                this.pictureDiagram.Dock = DockStyle.Fill;
                this.pictureDiagram.Location = new Point(0, 0);
                this.pictureDiagram.Name = "pictureDiagram";
                this.pictureDiagram.Size = new Size(800, 340);
                this.pictureDiagram.SizeMode = PictureBoxSizeMode.Zoom;
                this.pictureDiagram.TabIndex = 0;
                this.pictureDiagram.TabStop = false;
                // 
                // LV8540CtrlFrontPanelForm
                // 
                this.AutoScaleDimensions = new SizeF(6F, 13F);
                this.AutoScaleMode = AutoScaleMode.Font;
                this.ClientSize = new Size(800, 340);
                this.Controls.Add(this.pictureDiagram);
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = "LV8540CtrlFrontPanelForm";
                this.mHelpProvider.SetShowHelp(this, true);
                this.ShowIcon = false;
                this.ShowInTaskbar = false;
                this.SizeGripStyle = SizeGripStyle.Hide;
                this.Text = "Front Panel";
                this.TopMost = true;
                ((ISupportInitialize)(this.pictureDiagram)).EndInit();
                this.ResumeLayout(false);
            }

            #endregion
        }
    }
}
