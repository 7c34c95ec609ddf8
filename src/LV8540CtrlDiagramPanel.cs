/*
 * Dockable document panel that shows a diagram image and a title for the current LdType setting,
 * plus a button that opens the front panel window. On load it takes the 8540 settings from the
 * main form and subscribes to changes of the LdType entry. Each change, and each translation pass,
 * runs UpdateDiagram, which picks the image and reloads the big title from resources. The settings
 * field is only set in OnLoad, so UpdateDiagram relies on the panel having loaded first.
 */
using System;
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.Settings;
using System.ComponentModel;
using System.Windows.Forms;

namespace RaltaLia.Instruments
{
    namespace LV8540Ctrl
    {
        public class LV8540CtrlDiagramPanel : DockContent
        {
            private Button buttonShowFrontPanel;
            private Windows.Forms.LVSmoothImage pictureDiagram;
            private Label labelSmallTitle;
            private Label labelBigTitle;
            private LV8540CtrlSettings settings;

            public LV8540CtrlDiagramPanel()
            {
                InitializeComponent();
            }

            public Image Diagram
            {
                get
                {
                    return pictureDiagram.Image;
                }
                set
                {
                    pictureDiagram.Image = value;
                }
            }

            public string ShowFrontPanelButtonText
            {
                get
                {
                    return Windows.Forms.LVThreadSafe.GetText(buttonShowFrontPanel);
                }
                set
                {
                    Windows.Forms.LVThreadSafe.SetText(buttonShowFrontPanel, value);
                }
            }

            /// <summary>
            /// Maps LdType to one of three images and title resource keys, and clears the small
            /// title. Any other LdType value matches no case, so the image and both titles keep
            /// whatever they last showed.
            /// </summary>
            public void UpdateDiagram()
            {
                Type lResType = typeof(Resources.Translation.Strings);

                switch (settings.LdType)
                {
                    case LVEms8540.Function.Torque2Quad:
                        Diagram = Resources.Translation.Images.Torque2Quad;
                        Windows.Forms.LVThreadSafe.SetPropertyFromResKey(labelBigTitle, lResType, "TitleTwoQuadCT", "Text");
                        Windows.Forms.LVThreadSafe.SetProperty(labelSmallTitle, "Text", "");
                        break;

                    case LVEms8540.Function.CSPrimeMoverCW:
                        Diagram = Resources.Translation.Images.CSPrimeMoverCW;
                        Windows.Forms.LVThreadSafe.SetPropertyFromResKey(labelBigTitle, lResType, "TitleCSPrimeMoverCW", "Text");
                        Windows.Forms.LVThreadSafe.SetProperty(labelSmallTitle, "Text", "");
                        break;

                    case LVEms8540.Function.CSPrimeMoverCCW:
                        Diagram = Resources.Translation.Images.CSPrimeMoverCCW;
                        Windows.Forms.LVThreadSafe.SetPropertyFromResKey(labelBigTitle, lResType, "TitleCSPrimeMoverCCW", "Text");
                        Windows.Forms.LVThreadSafe.SetProperty(labelSmallTitle, "Text", "");
                        break;
                }
            }

            public override void OnTranslate(object paramSender, EventArgs paramEvent)
            {
                Type lResType = typeof(Resources.Translation.Strings);

                // Runs before the button text is set, so the big title is also re-read from
                // resources in the new language.
                UpdateDiagram();
                Windows.Forms.LVThreadSafe.SetPropertyFromResKey(buttonShowFrontPanel, lResType, "ButtonShowFrontPanel", "Text");
                base.OnTranslate(paramSender, paramEvent);
            }

            #region "Windows Form Designer generated code"

            private void InitializeComponent()
            {
                this.pictureDiagram = new Windows.Forms.LVSmoothImage();
                this.buttonShowFrontPanel = new Button();
                this.labelSmallTitle = new Label();
                this.labelBigTitle = new Label();
                ((ISupportInitialize)(this.pictureDiagram)).BeginInit();
                this.SuspendLayout();
                // 
                // pictureDiagram
                // 
                this.pictureDiagram.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                            | AnchorStyles.Left)
                            | AnchorStyles.Right)));
                this.pictureDiagram.Location = new Point(12, 62);
                this.pictureDiagram.Name = "pictureDiagram";
                this.pictureDiagram.Size = new Size(337, 195);
                this.pictureDiagram.SizeMode = PictureBoxSizeMode.Zoom;
                this.pictureDiagram.TabIndex = 0;
                this.pictureDiagram.TabStop = false;
                // 
                // buttonShowFrontPanel
                // 
                this.buttonShowFrontPanel.Anchor = AnchorStyles.Bottom;
                this.buttonShowFrontPanel.AutoSize = true;
                this.buttonShowFrontPanel.Location = new Point(118, 269);
                this.buttonShowFrontPanel.Name = "buttonShowFrontPanel";
                this.buttonShowFrontPanel.Size = new Size(125, 23);
                this.buttonShowFrontPanel.TabIndex = 1;
                this.buttonShowFrontPanel.Text = "Show Front Panel";
                this.buttonShowFrontPanel.UseVisualStyleBackColor = true;
                this.buttonShowFrontPanel.Click += new EventHandler(this.OnFrontPanelClick);
                // 
                // labelSmallTitle
                // 
                this.labelSmallTitle.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                            | AnchorStyles.Right)));
                this.labelSmallTitle.BackColor = Color.Transparent;
                this.labelSmallTitle.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                this.labelSmallTitle.Location = new Point(4, 33);
                this.labelSmallTitle.Name = "labelSmallTitle";
                this.labelSmallTitle.Size = new Size(352, 20);
                this.labelSmallTitle.TabIndex = 3;
                this.labelSmallTitle.Text = "SMALL TITLE";
                this.labelSmallTitle.TextAlign = ContentAlignment.MiddleCenter;
                // 
                // labelBigTitle
                // 
                this.labelBigTitle.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                            | AnchorStyles.Right)));
                this.labelBigTitle.BackColor = Color.White;
                this.labelBigTitle.Font = new Font("Arial Narrow", 18F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                this.labelBigTitle.Location = new Point(4, 0);
                this.labelBigTitle.Name = "labelBigTitle";
                this.labelBigTitle.Size = new Size(352, 30);
                this.labelBigTitle.TabIndex = 5;
                this.labelBigTitle.Text = "TITLE\r\n2nd LINE";
                this.labelBigTitle.TextAlign = ContentAlignment.TopCenter;
                // 
                // LV8540CtrlDiagramPanel
                // 
                this.BackColor = Color.White;
                this.ClientSize = new Size(361, 304);
                this.ControlBox = false;
                this.Controls.Add(this.labelBigTitle);
                this.Controls.Add(this.pictureDiagram);
                this.Controls.Add(this.buttonShowFrontPanel);
                this.Controls.Add(this.labelSmallTitle);
                this.DockAreas = DockAreas.Document;
                this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = "LV8540CtrlDiagramPanel";
                this.mHelpProvider.SetShowHelp(this, true);
                this.ShowIcon = false;
                this.ShowInTaskbar = false;
                this.SizeGripStyle = SizeGripStyle.Hide;
                this.Load += new EventHandler(this.OnLoad);
                ((ISupportInitialize)(this.pictureDiagram)).EndInit();
                this.ResumeLayout(false);
                this.PerformLayout();
            }

            #endregion

            #region "Event handlers"

            /// <summary>
            /// Reaches the front panel through the module's form instead of holding a reference to
            /// it. That form hides itself when the user closes it, so clicking again shows the same
            /// instance.
            /// </summary>
            private void OnFrontPanelClick(Object sender, EventArgs e)
            {
                LV8540CtrlModuleForm lForm = (LV8540CtrlModuleForm)LV8540Ctrl.GetApp().Module.ModuleForm;
                lForm.FrontPanel.Show();
            }

            private void OnSettingsChanged(object obj, SettingEventArgs args)
            {
                // Filters by setting name: only LdType redraws the diagram, and any other name is
                // ignored.
                switch (args.Setting.Name)
                {
                    case "LdType":
                        UpdateDiagram();
                        break;

                }
            }

            private delegate void OnSettingsChangedThreadSafe(object obj, SettingEventArgs args);

            private void OnLoad(object sender, EventArgs e)
            {
                // The cast assumes the application's main form is an LV8540CtrlModuleForm. The
                // subscription on the next line covers only the LdType entry.
                settings = ((LV8540CtrlModuleForm)LV8540Ctrl.GetApp().MainForm).Settings8540;
                settings["LdType"].SettingsChanged += new SettingsHandler(OnSettingsChanged);
            }
            #endregion

        }
    }
}
