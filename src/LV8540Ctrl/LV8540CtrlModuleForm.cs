/*
 * Hosts the control window for a four-quadrant DC power source: a settings grid and a diagram
 * panel sit in the upper dock panel, and a meter panel sits in the bottom one. The constructor
 * builds the settings and the settings panel and subscribes to changes in OpStatus and LdType.
 * OnLoad then gets the EMS controller, creates the other panels, starts the device and writes the
 * initial settings. Menu, toolbar and settings events all funnel into ProcessCommand, ViewStart
 * and ViewStop, which write named commands through the shared settings object. Two UI-thread
 * timers write "Refresh" every 500 ms (continuous refresh) and "Poll" every 1000 ms (from load
 * until closing). OnClosing stops the poll timer before it closes the controller.
 */
namespace RaltaLia.Instruments.LV8540Ctrl
{
    using RaltaLia;
    using RaltaLia.AcqInterfaces;
    using RaltaLia.Localization;
    using RaltaLia.LVDacEms.LVEmsCommon;
    using RaltaLia.Settings;
    using RaltaLia.Windows.Forms;
    using RaltaLia.Windows.GuiComponents;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Timers;
    using System.Windows.Forms;
    using WeifenLuo.WinFormsUI.Docking;

    public class LV8540CtrlModuleForm : LVModuleForm, ITranslatableContainer
    {
        /// <summary>
        /// Created in OnLoad, so it is null until the form loads; UpdateData, UnitsChanged, the
        /// table getters and the refresh start/stop methods all dereference it.
        /// </summary>
        private LV8540CtrlGraphicPanel meterPanel;
        private SettingPanel settingsPanel;
        private LV8540CtrlDiagramPanel diagramPanel;
        private LV8540CtrlFrontPanelForm frontPanel;
        /// <summary>
        /// The one settings object shared by the settings grid, the change handler, the timers and
        /// every command write.
        /// </summary>
        private LV8540CtrlSettings settings;
        private LV8540CtrlConfigurationForm configuration;
        private bool lastLoadSwitch = true;
        /// <summary>
        /// Current units code; UnitsChanged compares it against the new code in the pairs
        /// {0,1}/{2,3} and {0,2}/{1,3}, and it starts at 0.
        /// </summary>
        private int units;
        private System.Windows.Forms.Timer timerRefresh;
        private System.Windows.Forms.Timer timerPoll;
        private FrictionState frictionCompState = FrictionState.None;
        private int oldFault;
        private bool fault = false;
        /// <summary>
        /// Fetched from the acquisition factory in OnLoad and fetched again in OnClosing before
        /// Close8540 is called on it.
        /// </summary>
        private IEmsDaiController moduleEms;
        private LVPolynomial polynome = new LVPolynomial(4);

        private MenuItem createFrictionLUT;
        #region Control declarations

        private IContainer components;

        private LVModuleMenu mainMenu;
		private MenuItem fileMenu;
		private MenuItem fileCloseMenu;
		private MenuItem viewMenu;
		private MenuItem settingsMenu;
		private MenuItem helpMenu;
		private MenuItem contentsMenu;
		private LVLanguagePropertyProvider languageProvider;
		private LVIdPropertyProvider idProvider;
		private MenuItem menuItem1;
		private MenuItem viewRefreshMenu;
		private MenuItem viewContinuousRefreshMenu;
		private MenuItem optionsStartMenu;
        private MenuItem optionsMenu;
        private MenuItem optionsStopMenu;
        private MenuItem toolsMenu;
        private MenuItem configurationMenu;
        private WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel;
        private WeifenLuo.WinFormsUI.Docking.DockPanel dockPanelMeters;
		#endregion Control declarations
        private MenuItem frictionCompMenu;
		private MenuItem menuItem2;
        private MenuItem defaultFrictionMenu;

		#region Constructors

		/// <summary>
		/// The language provider is registered in the global table before settings exist, and the
		/// settings panel is built from the same resource base name that Show8540CtrlSettingsPanel
		/// uses.
		/// </summary>
		public LV8540CtrlModuleForm(IntPtr hParent)
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			((Hashtable)LVLanguage.LanguagePropertyProviderHashtable).Add(this, this.languageProvider);

            // Initialisation de Settings8540
            settings = new LV8540CtrlSettings();

            Assembly assembly = this.GetType().Assembly;
            string resources = "RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings";

            settingsPanel = new SettingPanel(assembly, resources, "MainSettings");

            settingsPanel.DockAreas = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom;

            // Only OpStatus and LdType changes reach OnSettingsChanged; edits to other settings do
            // not pass through this form.
            settings["OpStatus"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);

            settings["LdType"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            mainMenu.EnableItemEvents();
            base.Initialize();
            // The Windows Forms timer ticks on the UI thread every 500 ms, so OnRefreshTick never
            // runs beside another settings write.
            this.timerRefresh = new System.Windows.Forms.Timer();
            this.timerRefresh.Interval = 500;
            this.timerRefresh.Tick += new EventHandler(this.OnRefreshTick);
            this.timerPoll = new System.Windows.Forms.Timer();
            this.timerPoll.Interval = 1000;
            this.timerPoll.Tick += new EventHandler(OnPollTick);
            // Reading Handle forces the window handle to exist before the parent handle is set;
            // releaseParent later writes IntPtr.Zero to the same slot.
            Win32.SetWindowLong(this.Handle, Win32.GWW_HWNDPARENT, hParent);

            this.Activated += new System.EventHandler(this.LV8540CtrlModuleForm_Activated);
            this.Deactivate += new System.EventHandler(this.LV8540CtrlModuleForm_Deactivate);

		}
		
		#endregion Constructors

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			DockPanelSkin dockPanelSkin1 = new DockPanelSkin();
			AutoHideStripSkin autoHideStripSkin1 = new AutoHideStripSkin();
			DockPanelGradient dockPanelGradient1 = new DockPanelGradient();
			TabGradient tabGradient1 = new TabGradient();
			DockPaneStripSkin dockPaneStripSkin1 = new DockPaneStripSkin();
			DockPaneStripGradient dockPaneStripGradient1 = new DockPaneStripGradient();
			TabGradient tabGradient2 = new TabGradient();
			DockPanelGradient dockPanelGradient2 = new DockPanelGradient();
			TabGradient tabGradient3 = new TabGradient();
			DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient1 = new DockPaneStripToolWindowGradient();
			TabGradient tabGradient4 = new TabGradient();
			TabGradient tabGradient5 = new TabGradient();
			DockPanelGradient dockPanelGradient3 = new DockPanelGradient();
			TabGradient tabGradient6 = new TabGradient();
			TabGradient tabGradient7 = new TabGradient();
			DockPanelSkin dockPanelSkin2 = new DockPanelSkin();
			AutoHideStripSkin autoHideStripSkin2 = new AutoHideStripSkin();
			DockPanelGradient dockPanelGradient4 = new DockPanelGradient();
			TabGradient tabGradient8 = new TabGradient();
			DockPaneStripSkin dockPaneStripSkin2 = new DockPaneStripSkin();
			DockPaneStripGradient dockPaneStripGradient2 = new DockPaneStripGradient();
			TabGradient tabGradient9 = new TabGradient();
			DockPanelGradient dockPanelGradient5 = new DockPanelGradient();
			TabGradient tabGradient10 = new TabGradient();
			DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient2 = new DockPaneStripToolWindowGradient();
			TabGradient tabGradient11 = new TabGradient();
			TabGradient tabGradient12 = new TabGradient();
			DockPanelGradient dockPanelGradient6 = new DockPanelGradient();
			TabGradient tabGradient13 = new TabGradient();
			TabGradient tabGradient14 = new TabGradient();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LV8540CtrlModuleForm));
			this.languageProvider = new LVLanguagePropertyProvider(this.components);
			this.fileMenu = new MenuItem();
			this.fileCloseMenu = new MenuItem();
			this.viewMenu = new MenuItem();
			this.settingsMenu = new MenuItem();
			this.menuItem1 = new MenuItem();
			this.viewRefreshMenu = new MenuItem();
			this.viewContinuousRefreshMenu = new MenuItem();
			this.optionsStartMenu = new MenuItem();
			this.helpMenu = new MenuItem();
			this.contentsMenu = new MenuItem();
			this.optionsMenu = new MenuItem();
			this.optionsStopMenu = new MenuItem();
			this.toolsMenu = new MenuItem();
			this.configurationMenu = new MenuItem();
			this.menuItem2 = new MenuItem();
			this.frictionCompMenu = new MenuItem();
			this.defaultFrictionMenu = new MenuItem();
			this.idProvider = new LVIdPropertyProvider(this.components);
			this.mainMenu = new LVModuleMenu();
			this.dockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
			this.dockPanelMeters = new WeifenLuo.WinFormsUI.Docking.DockPanel();
			this.SuspendLayout();
			// 
			// fileMenu
			// 
			this.idProvider.SetId(this.fileMenu, "File");
			this.fileMenu.Index = 0;
			this.fileMenu.MenuItems.AddRange(new MenuItem[] {
				this.fileCloseMenu});
			this.fileMenu.Text = "&File";
			this.languageProvider.SetTranslationID(this.fileMenu, "MenuFile");
			// 
			// fileCloseMenu
			// 
			this.idProvider.SetId(this.fileCloseMenu, "File.Close");
			this.fileCloseMenu.Index = 0;
			this.fileCloseMenu.Text = "&Close";
			this.languageProvider.SetTranslationID(this.fileCloseMenu, "MenuClose");
			// 
			// viewMenu
			// 
			this.idProvider.SetId(this.viewMenu, "View");
			this.viewMenu.Index = 1;
			this.viewMenu.MenuItems.AddRange(new MenuItem[] {
				this.settingsMenu,
				this.menuItem1,
				this.viewRefreshMenu,
				this.viewContinuousRefreshMenu});
			this.viewMenu.Text = "&View";
			this.languageProvider.SetTranslationID(this.viewMenu, "MenuView");
			// 
			// settingsMenu
			// 
			this.settingsMenu.Checked = true;
			this.idProvider.SetId(this.settingsMenu, "View.Settings");
			this.settingsMenu.Index = 0;
			this.settingsMenu.Text = "&Settings";
			this.languageProvider.SetTranslationID(this.settingsMenu, "MenuSettings");
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// viewRefreshMenu
			// 
			this.idProvider.SetId(this.viewRefreshMenu, "View.Refresh");
			this.viewRefreshMenu.Index = 2;
			this.viewRefreshMenu.Shortcut = Shortcut.F5;
			this.viewRefreshMenu.Text = "&Refresh";
			this.languageProvider.SetTranslationID(this.viewRefreshMenu, "MenuRefresh");
			// 
			// viewContinuousRefreshMenu
			// 
			this.idProvider.SetId(this.viewContinuousRefreshMenu, "View.ContinuousRefresh");
			this.viewContinuousRefreshMenu.Index = 3;
			this.viewContinuousRefreshMenu.Shortcut = Shortcut.F6;
			this.viewContinuousRefreshMenu.Text = "&Continuous Refresh";
			this.languageProvider.SetTranslationID(this.viewContinuousRefreshMenu, "MenuContinuousRefresh");
			// 
			// optionsStartMenu
			// 
			this.idProvider.SetId(this.optionsStartMenu, "View.Start");
			this.optionsStartMenu.Index = 0;
			this.optionsStartMenu.Text = "&Activate Power Supply";
			this.languageProvider.SetTranslationID(this.optionsStartMenu, "MenuStart");
			// 
			// helpMenu
			// 
			this.idProvider.SetId(this.helpMenu, "Help");
			this.helpMenu.Index = 4;
			this.helpMenu.MenuItems.AddRange(new MenuItem[] {
				this.contentsMenu});
			this.helpMenu.Text = "&Help";
			this.languageProvider.SetTranslationID(this.helpMenu, "MenuHelp");
			// 
			// contentsMenu
			// 
			this.idProvider.SetId(this.contentsMenu, "Help.Contents");
			this.contentsMenu.Index = 0;
			this.contentsMenu.Text = "&Contents and Index...";
			this.languageProvider.SetTranslationID(this.contentsMenu, "MenuContents");
			// 
			// optionsMenu
			// 
			this.idProvider.SetId(this.optionsMenu, "Options");
			this.optionsMenu.Index = 2;
			this.optionsMenu.MenuItems.AddRange(new MenuItem[] {
				this.optionsStartMenu,
				this.optionsStopMenu});
			this.optionsMenu.Text = "&Options";
			this.languageProvider.SetTranslationID(this.optionsMenu, "MenuOptions");
			// 
			// optionsStopMenu
			// 
			this.optionsStopMenu.Enabled = false;
			this.idProvider.SetId(this.optionsStopMenu, "View.Stop");
			this.optionsStopMenu.Index = 1;
			this.optionsStopMenu.Text = "Stop Power Supply";
			this.languageProvider.SetTranslationID(this.optionsStopMenu, "MenuStop");
			// 
			// toolsMenu
			// 
			this.idProvider.SetId(this.toolsMenu, "Tools");
			this.toolsMenu.Index = 3;
			this.toolsMenu.MenuItems.AddRange(new MenuItem[] {
				this.configurationMenu,
				this.menuItem2,
				this.frictionCompMenu,
				this.defaultFrictionMenu});
			this.toolsMenu.Text = "&Tools";
			this.languageProvider.SetTranslationID(this.toolsMenu, "MenuTools");
			// 
			// configurationMenu
			// 
			this.idProvider.SetId(this.configurationMenu, "Tools.Configuration");
			this.configurationMenu.Index = 0;
			this.configurationMenu.Text = "&Configuration";
			this.languageProvider.SetTranslationID(this.configurationMenu, "MenuConfiguration");
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			// 
			// frictionCompMenu
			// 
			this.idProvider.SetId(this.frictionCompMenu, "Tools.FrictionComp");
			this.frictionCompMenu.Index = 2;
			this.frictionCompMenu.Text = "&Friction Compensation Calibration";
			this.languageProvider.SetTranslationID(this.frictionCompMenu, "MenuFrictionComp");
			// 
			// defaultFrictionMenu
			// 
			this.idProvider.SetId(this.defaultFrictionMenu, "Tools.CopyDefaultFriction");
			this.defaultFrictionMenu.Index = 3;
			this.defaultFrictionMenu.Text = "Copy &Default Friction Compensation";
			this.languageProvider.SetTranslationID(this.defaultFrictionMenu, "MenuCopyDefaultFriction");
			// 
			// mainMenu
			// 
			this.mainMenu.IdProvider = this.idProvider;
			this.mainMenu.MenuItems.AddRange(new MenuItem[] {
				this.fileMenu,
				this.viewMenu,
				this.optionsMenu,
				this.toolsMenu,
				this.helpMenu});
			this.mainMenu.ItemPopup += new System.EventHandler(this.OnMenuPopUp);
			// 
			// dockPanel
			// 
			this.dockPanel.ActiveAutoHideContent = null;
			this.dockPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.dockPanel.DockBackColor = SystemColors.Control;
			this.dockPanel.DockRightPortion = 0.4;
			this.dockPanel.DockTabStatusDocument = false;
			this.dockPanel.DockTabStatusToolWindow = false;
			this.dockPanel.DocumentStyle = DocumentStyle.DockingSdi;
			this.dockPanel.Location = new Point(0, 3);
			this.dockPanel.Name = "dockPanel";
			this.dockPanel.Size = new Size(940, 330);
			dockPanelGradient1.EndColor = SystemColors.ControlLight;
			dockPanelGradient1.StartColor = SystemColors.ControlLight;
			autoHideStripSkin1.DockStripGradient = dockPanelGradient1;
			tabGradient1.EndColor = SystemColors.Control;
			tabGradient1.StartColor = SystemColors.Control;
			tabGradient1.TextColor = SystemColors.ControlDarkDark;
			autoHideStripSkin1.TabGradient = tabGradient1;
			dockPanelSkin1.AutoHideStripSkin = autoHideStripSkin1;
			tabGradient2.EndColor = SystemColors.ControlLightLight;
			tabGradient2.StartColor = SystemColors.ControlLightLight;
			tabGradient2.TextColor = SystemColors.ControlText;
			dockPaneStripGradient1.ActiveTabGradient = tabGradient2;
			dockPanelGradient2.EndColor = SystemColors.Control;
			dockPanelGradient2.StartColor = SystemColors.Control;
			dockPaneStripGradient1.DockStripGradient = dockPanelGradient2;
			tabGradient3.EndColor = SystemColors.ControlLight;
			tabGradient3.StartColor = SystemColors.ControlLight;
			tabGradient3.TextColor = SystemColors.ControlText;
			dockPaneStripGradient1.InactiveTabGradient = tabGradient3;
			dockPaneStripSkin1.DocumentGradient = dockPaneStripGradient1;
			tabGradient4.EndColor = SystemColors.ActiveCaption;
			tabGradient4.LinearGradientMode = LinearGradientMode.Vertical;
			tabGradient4.StartColor = SystemColors.GradientActiveCaption;
			tabGradient4.TextColor = SystemColors.ActiveCaptionText;
			dockPaneStripToolWindowGradient1.ActiveCaptionGradient = tabGradient4;
			tabGradient5.EndColor = SystemColors.Control;
			tabGradient5.StartColor = SystemColors.Control;
			tabGradient5.TextColor = SystemColors.ControlText;
			dockPaneStripToolWindowGradient1.ActiveTabGradient = tabGradient5;
			dockPanelGradient3.EndColor = SystemColors.ControlLight;
			dockPanelGradient3.StartColor = SystemColors.ControlLight;
			dockPaneStripToolWindowGradient1.DockStripGradient = dockPanelGradient3;
			tabGradient6.EndColor = SystemColors.GradientInactiveCaption;
			tabGradient6.LinearGradientMode = LinearGradientMode.Vertical;
			tabGradient6.StartColor = SystemColors.GradientInactiveCaption;
			tabGradient6.TextColor = SystemColors.ControlText;
			dockPaneStripToolWindowGradient1.InactiveCaptionGradient = tabGradient6;
			tabGradient7.EndColor = Color.Transparent;
			tabGradient7.StartColor = Color.Transparent;
			tabGradient7.TextColor = SystemColors.ControlDarkDark;
			dockPaneStripToolWindowGradient1.InactiveTabGradient = tabGradient7;
			dockPaneStripSkin1.ToolWindowGradient = dockPaneStripToolWindowGradient1;
			dockPanelSkin1.DockPaneStripSkin = dockPaneStripSkin1;
			this.dockPanel.Skin = dockPanelSkin1;
			this.dockPanel.TabIndex = 0;
			// 
			// dockPanelMeters
			// 
			this.dockPanelMeters.ActiveAutoHideContent = null;
			this.dockPanelMeters.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.dockPanelMeters.Dock = DockStyle.Bottom;
			this.dockPanelMeters.DockBackColor = SystemColors.Control;
			this.dockPanelMeters.DockTabStatusDocument = false;
			this.dockPanelMeters.DockTabStatusToolWindow = false;
			this.dockPanelMeters.DocumentStyle = DocumentStyle.DockingSdi;
			this.dockPanelMeters.Location = new Point(0, 339);
			this.dockPanelMeters.Name = "dockPanelMeters";
			this.dockPanelMeters.Size = new Size(940, 214);
			dockPanelGradient4.EndColor = SystemColors.ControlLight;
			dockPanelGradient4.StartColor = SystemColors.ControlLight;
			autoHideStripSkin2.DockStripGradient = dockPanelGradient4;
			tabGradient8.EndColor = SystemColors.Control;
			tabGradient8.StartColor = SystemColors.Control;
			tabGradient8.TextColor = SystemColors.ControlDarkDark;
			autoHideStripSkin2.TabGradient = tabGradient8;
			dockPanelSkin2.AutoHideStripSkin = autoHideStripSkin2;
			tabGradient9.EndColor = SystemColors.ControlLightLight;
			tabGradient9.StartColor = SystemColors.ControlLightLight;
			tabGradient9.TextColor = SystemColors.ControlText;
			dockPaneStripGradient2.ActiveTabGradient = tabGradient9;
			dockPanelGradient5.EndColor = SystemColors.Control;
			dockPanelGradient5.StartColor = SystemColors.Control;
			dockPaneStripGradient2.DockStripGradient = dockPanelGradient5;
			tabGradient10.EndColor = SystemColors.ControlLight;
			tabGradient10.StartColor = SystemColors.ControlLight;
			tabGradient10.TextColor = SystemColors.ControlText;
			dockPaneStripGradient2.InactiveTabGradient = tabGradient10;
			dockPaneStripSkin2.DocumentGradient = dockPaneStripGradient2;
			tabGradient11.EndColor = SystemColors.ActiveCaption;
			tabGradient11.LinearGradientMode = LinearGradientMode.Vertical;
			tabGradient11.StartColor = SystemColors.GradientActiveCaption;
			tabGradient11.TextColor = SystemColors.ActiveCaptionText;
			dockPaneStripToolWindowGradient2.ActiveCaptionGradient = tabGradient11;
			tabGradient12.EndColor = SystemColors.Control;
			tabGradient12.StartColor = SystemColors.Control;
			tabGradient12.TextColor = SystemColors.ControlText;
			dockPaneStripToolWindowGradient2.ActiveTabGradient = tabGradient12;
			dockPanelGradient6.EndColor = SystemColors.ControlLight;
			dockPanelGradient6.StartColor = SystemColors.ControlLight;
			dockPaneStripToolWindowGradient2.DockStripGradient = dockPanelGradient6;
			tabGradient13.EndColor = SystemColors.GradientInactiveCaption;
			tabGradient13.LinearGradientMode = LinearGradientMode.Vertical;
			tabGradient13.StartColor = SystemColors.GradientInactiveCaption;
			tabGradient13.TextColor = SystemColors.ControlText;
			dockPaneStripToolWindowGradient2.InactiveCaptionGradient = tabGradient13;
			tabGradient14.EndColor = Color.Transparent;
			tabGradient14.StartColor = Color.Transparent;
			tabGradient14.TextColor = SystemColors.ControlDarkDark;
			dockPaneStripToolWindowGradient2.InactiveTabGradient = tabGradient14;
			dockPaneStripSkin2.ToolWindowGradient = dockPaneStripToolWindowGradient2;
			dockPanelSkin2.DockPaneStripSkin = dockPaneStripSkin2;
			this.dockPanelMeters.Skin = dockPanelSkin2;
			this.dockPanelMeters.TabIndex = 8;
			// 
			// LV8540CtrlModuleForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(940, 553);
			this.Controls.Add(this.dockPanelMeters);
			this.Controls.Add(this.dockPanel);
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.MinimumSize = new Size(817, 400);
			this.Name = "LV8540CtrlModuleForm";
			this.mHelpProvider.SetShowHelp(this, true);
			this.ShowInTaskbar = false;
			this.Text = "Four-Quadrant DC Power Source Measuring/Control Function";
			this.FormClosing += new FormClosingEventHandler(this.OnClosing);
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
		}

		#endregion Windows Form Designer generated code
                
		/// <summary>
		/// The base translation runs first, and then the caption is set from the "Form8540Ctrl"
		/// resource key, so the caption is not left with the base text.
		/// </summary>
		public override void OnTranslate(object sender, EventArgs e)
		{
			Type lResType = typeof(RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings);
			base.OnTranslate(sender, e);
			LVThreadSafe.SetPropertyFromResKey(this, lResType, "Form8540Ctrl", "Text", null);
		}
		public ResourceManager GetRessMgr()
		{
			return LVLanguage.GetTranslateResManager(Assembly.GetExecutingAssembly());
		}

        /// <summary>
        /// Both flags start true, so any code outside 0..3 on either side, such as 4 to 0, leaves
        /// both set.
        /// </summary>
        public void UnitsChanged(int unitsType)
        {
            bool unitSwitch = true;
            bool powerUnitsChanged = true;

            // Both old and new units in {0,1} or both in {2,3} clears unitSwitch; e.g. 0 to 1
            // gives unitSwitch false, while 0 to 3 leaves it true.
            if ((units == 0 || units == 1) && (unitsType == 0 || unitsType == 1))
                unitSwitch = false;
            else if ((units == 2 || units == 3) && (unitsType == 2 || unitsType == 3))
                unitSwitch = false;

            // Both in {0,2} or both in {1,3} clears powerUnitsChanged; e.g. 0 to 2 gives
            // powerUnitsChanged false and unitSwitch true, and 1 to 2 leaves both true.
            if ((units == 0 || units == 2) && (unitsType == 0 || unitsType == 2))
                powerUnitsChanged = false;
            else if ((units == 1 || units == 3) && (unitsType == 1 || unitsType == 3))
                powerUnitsChanged = false;

            // The comparisons above use the old code; from here on units holds the new code, so
            // the settings and the meter panel both receive unitsType.
            units = unitsType;
            this.SettingsPanel.UnitsChanged(unitsType, unitSwitch);
            this.Settings8540.UnitsChanged(units);
            // The meter panel gets the code cast to LVEmsGlobal.UnitsEnum plus both flags, while
            // the settings panel gets only unitSwitch.
            this.meterPanel.UnitsChanged((LVEmsGlobal.UnitsEnum)units, unitSwitch, powerUnitsChanged);
            LVThreadSafe.Refresh(this.SettingsPanel);
            this.SettingsPanel.Translate();

        }

        public void AvailablePackages(int[] packages9063, int packages8540)
        {
            // Only the 8540 package value is passed on to the settings.
            this.Settings8540.SetPackages(packages8540);
        }

        public void releaseParent()
        {
            Win32.SetWindowLong(this.Handle, Win32.GWW_HWNDPARENT, IntPtr.Zero);
        }

        /// <summary>
        /// Clears the list, then adds one record per visible meter in order Meter1 to Meter6; with
        /// only Meter1 and Meter4 visible, the list ends with two records in that order.
        /// </summary>
        public void GetTableSetting(ref string instrument, ref string instrumentName, ref ArrayList setting)
        {
            LVRecordSetting record;
            
            // The instrument string is the runtime type name of the application object, and every
            // record built here and in AddRecord shares it.
            instrument = LV8540Ctrl.GetApp().GetType().Name;
            instrumentName = RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings.Name8540;
            setting.Clear();

            if (this.meterPanel.Meter1.Visible == true)
            {
                record = new LVRecordSetting(instrument, this.meterPanel.Meter1.Description, this.meterPanel.Meter1.Modes.CurrentUnits.CurrentSingleUnit);
                setting.Add(record);
            }

            if (this.meterPanel.Meter2.Visible == true)
            {
                record = new LVRecordSetting(instrument, this.meterPanel.Meter2.Description, this.meterPanel.Meter2.Modes.CurrentUnits.CurrentSingleUnit);
                setting.Add(record);
            }
            if (this.meterPanel.Meter3.Visible == true)
            {
                record = new LVRecordSetting(instrument, this.meterPanel.Meter3.Description, this.meterPanel.Meter3.Modes.CurrentUnits.CurrentSingleUnit);
                setting.Add(record);
            }
            if (this.meterPanel.Meter4.Visible == true)
            {
                record = new LVRecordSetting(instrument, this.meterPanel.Meter4.Description, this.meterPanel.Meter4.Modes.CurrentUnits.CurrentSingleUnit);
                setting.Add(record);
            }
            if (this.meterPanel.Meter5.Visible ==true)
            { 
                record = new LVRecordSetting(instrument, this.meterPanel.Meter5.Description, this.meterPanel.Meter5.Modes.CurrentUnits.CurrentSingleUnit);
                setting.Add(record);
            }
            if (this.meterPanel.Meter6.Visible == true)
            {
                record = new LVRecordSetting(instrument, this.meterPanel.Meter6.Description, this.meterPanel.Meter6.Modes.CurrentUnits.CurrentSingleUnit);
                setting.Add(record);
            }
        
        }

        /// <summary>
        /// Mirrors GetTableSetting meter by meter, so the Nth data record lines up with the Nth
        /// setting record as long as meter visibility does not change between the two calls.
        /// </summary>
        public void GetTableData(ref ArrayList data)
        {
            data.Clear();

            Meter meter;
            string precision;

            if (this.meterPanel.Meter1.Visible == true)
            {
                meter = this.meterPanel.Meter1;
                precision = meter.Precision;
                // The value is formatted with the meter's Precision string and parsed back in
                // AddRecord, so the stored float is rounded; for example, 12.3456 with "F2"
                // becomes "12.35" and then 12.35f.
                this.AddRecord(ref data, meter.Description, meter.Value.ToString(precision));
            }

            if (this.meterPanel.Meter2.Visible == true)
            {
                meter = this.meterPanel.Meter2;
                precision = meter.Precision;
                this.AddRecord(ref data, meter.Description, meter.Value.ToString(precision));
            }
            if (this.meterPanel.Meter3.Visible == true)
            {
                meter = this.meterPanel.Meter3;
                precision = meter.Precision;
                this.AddRecord(ref data, meter.Description, meter.Value.ToString(precision));
            }
            if (this.meterPanel.Meter4.Visible == true)
            {
                meter = this.meterPanel.Meter4;
                precision = meter.Precision;
                this.AddRecord(ref data, meter.Description, meter.Value.ToString(precision));
            }
            if (this.meterPanel.Meter5.Visible == true)
            {
                meter = this.meterPanel.Meter5;
                precision = meter.Precision;
                this.AddRecord(ref data, meter.Description, meter.Value.ToString(precision));
            }
            if (this.meterPanel.Meter6.Visible == true)
            {
                meter = this.meterPanel.Meter6;
                precision = meter.Precision;
                this.AddRecord(ref data, meter.Description, meter.Value.ToString(precision));
            }

        }

		#region Class methods

        /// <summary>
        /// Passes the float array straight to the meter panel with no length check here, so it
        /// works only after OnLoad has created the panel.
        /// </summary>
        public void UpdateData(float[] data)
        {
            meterPanel.SetMeterData(data);
        }

		void UpdateStatusBar()
		{
		}
		#endregion Class methods

		#region Inherited methods

		/// <summary>
		/// The refresh timer is stopped on both paths, disposing or not, so no further tick
		/// writes reach the device.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // This runs before the disposing check, so it also runs on the finalizer path and
            // touches meterPanel there.
            StopContinuousRefresh();

            if (disposing)
			{
				// The components container owns the language and id providers created in
				// InitializeComponent, so disposing it releases them as well.
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected void OnSettingsChanged(object sender, SettingEventArgs args)
		{
            // KnobRange runs for every subscribed change, before the switch, so both OpStatus and
            // LdType changes refresh the knob range.
            meterPanel.KnobRange();

            switch (args.Setting.PropertyName)
			{
				case "OpStatus":
					// Start runs ViewStart and any other status runs ViewStop, so a value other
					// than Start or Stop is treated as a stop.
					if ((StartStopStatus)settings["OpStatus"].Value == StartStopStatus.Start)
					{
						ViewStart();
					}
					else
					{
						ViewStop();
					}
					break;
				case "LdType":
					ViewStop();//get back the unit to the good state
					// After the stop, the status bar panels are emptied, so no status from the
					// previous load type remains.
					MeterPanel.StatusBar.Panels.Clear();
					break;
				default:
					break;
			}
		}

		protected override void OnMenuItemClick(object sender, EventArgs e)
		{
			// The id comes from the idProvider string set on each item in InitializeComponent,
			// such as "File.Close", and ProcessCommand switches on that string.
			string id = ((LVModuleMenuEventArgs) e).Id;
			ProcessCommand(id);
		}

		protected override void OnMenuPopUp(object sender, EventArgs e)
		{
			int i;
			string id = ((LVModuleMenuEventArgs) e).Id;

			switch (id)
			{
				case "View":

					// This scans the popped-up View menu for the item with id View.Settings and
					// syncs its check mark with whether the settings panel is hidden, so
					// Show8540CtrlSettingsPanel sees the current state when clicked.
					for (i=0; i<((LVModuleMenuEventArgs) e).Item.MenuItems.Count; i++)
					{
						if (idProvider.GetId(((LVModuleMenuEventArgs) e).Item.MenuItems[i]) == "View.Settings")
						{
                                settingsMenu.Checked = !settingsPanel.IsHidden;
						}
					}
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Order matters: the panels exist before they are shown, Start8540 runs before the grid is
		/// filled and written, and the poll timer starts last, so no poll write comes before the
		/// initial write.
		/// </summary>
		void OnLoad(object sender, EventArgs e)
		{
             
			LVModule m = LV8540Ctrl.GetApp().Module;
			IFactory f = m.AcqFactory;
			moduleEms = (IEmsDaiController)f.GetMultiInstanceOf(typeof(IEmsDaiController));
            
            meterPanel = new LV8540CtrlGraphicPanel();
            configuration = new LV8540CtrlConfigurationForm();

            diagramPanel = new LV8540CtrlDiagramPanel();
            
            frontPanel = new LV8540CtrlFrontPanelForm();

            meterPanel.DockAreas = DockAreas.Document;
            meterPanel.Show(dockPanelMeters,DockState.Document);

            diagramPanel.DockAreas = DockAreas.Document;
            diagramPanel.Show(dockPanel, DockState.Document);

            moduleEms.Start8540();
            settingsPanel.InitGrid(settings);
            settingsPanel.Show(dockPanel, DockState.DockRight);
            settingsPanel.DockStateChanged += new EventHandler(this.ReSize);
            // LdType is reset to its default before SelectLoad and Write, so each load starts from
            // the default load type whatever the grid held before.
            settings["LdType"].Value = settings["LdType"].DefaultValue;
            settings.SelectLoad();
            settings.Write();
			this.timerPoll.Start();

            // In QC mode a fifth Tools item is appended at index 4, after the default-friction
            // item at index 3, and is wired to OnCreateFrictionLUT.
            if (LV8540Ctrl.GetApp().ProgramMode == LVApp.ExecutingMode.QCMode)
            {
                this.createFrictionLUT = new MenuItem();
                this.createFrictionLUT.Index = 4;
                this.createFrictionLUT.Text = "[QC]:Overwrite default friction compensation table";
                this.toolsMenu.MenuItems.Add(createFrictionLUT);
                this.createFrictionLUT.Click += new EventHandler(OnCreateFrictionLUT);
            }
		}
        
        private void AddRecord(ref ArrayList data, string text, string value)
        {
            string instrument;
            instrument = LV8540Ctrl.GetApp().GetType().Name;

            LVRecordData record;

            float val;

            // Any exception from the conversion, such as text that does not form a number in the
            // current culture, records 0 instead.
            try
            {
                val = Convert.ToSingle(value);
            }
            catch
            {
                val = 0f;
            }
            record = new LVRecordData(instrument, text, val);
            data.Add(record);
        }

        private void OnClosing(object sender, FormClosingEventArgs e)
        {
            LVModule m = LV8540Ctrl.GetApp().Module;
            IFactory f = m.AcqFactory;
            moduleEms = (IEmsDaiController)f.GetMultiInstanceOf(typeof(IEmsDaiController));
            
            // The state is saved before OpStatus is forced to Stop.
            LV8540Ctrl.GetApp().SaveState();
            
            settings["OpStatus"].Value = StartStopStatus.Stop;
            // Activation and focus go back to the window returned by GetWndParent before the poll
            // timer stops.
            System.IntPtr hWndParent = LV8540Ctrl.GetApp().GetWndParent();
            Win32.SetActiveWindow(hWndParent.ToInt32());
            Win32.SetFocus(LV8540Ctrl.GetApp().GetWndParent().ToInt32());

            // The poll timer is stopped before Close8540, so no "Poll" write is issued after the
            // controller is closed.
            this.timerPoll.Stop();
            moduleEms.Close8540();
        }

        #endregion Inherited methods
        #region Custom methods

        /// <summary>
        /// Executes a command sent by the Fast menu, the main menu, a toolbar
        /// button, a tab name or an instrument or widget when it receives keyboard focus.
        /// </summary>
        /// <param name="id">ID indicating which command to execute.</param>
        private void ProcessCommand(string id)
        {
            switch (id)
            {
                    // File
                // File > Close
                case "File.Close":
                    Close();
                    break;

                // View
                // View > Settings
                case "View.Settings":
                    Show8540CtrlSettingsPanel();
                    break;
                // View > Refresh
                case "View.Refresh":
                    // A single refresh first stops continuous refresh, so the timer's 500 ms
                    // writes do not continue alongside the manual write.
                    StopContinuousRefresh();
                     settings.Write("Refresh");
                    break;
                // View > Continuous Refresh
                case "View.ContinuousRefresh":
                    // The menu check mark is the toggle state; StartContinuousRefresh and
                    // StopContinuousRefresh keep it in step with the meter panel's button.
                    if (viewContinuousRefreshMenu.Checked)
                        StopContinuousRefresh();
                    else
                        StartContinuousRefresh();
                    break;
                //
                case "View.Start":
                    ViewStart();
                    break;
                case "View.Stop":
                    ViewStop();
                    break;

                // Tools
                case "Tools.Configuration":
                    // The dialog gets the current units code before it opens modally, so it
                    // reflects the latest UnitsChanged call.
                    configuration.SetUnits(this.units);
                    configuration.ShowDialog();
                    break;
                case "Tools.CopyDefaultFriction":
                    CopyDefaultFriction();
                    break;

                // Help
                // Help > Contents
                case "Help.Contents":
                    MessageBox.Show(RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings.HelpUnavailable, RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings.HelpCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;

                // Commandes non reconnues
                default:
                    // Unknown ids, including any toolbar id not listed above, are only traced,
                    // with no further effect.
                    Trace.WriteLine("OnMenuItemClick - Id de menu invalide : " + id);
                    break;
            }
        }

        /// <summary>
        /// Starts the continuous refresh.
        /// </summary>
        private void StartContinuousRefresh()
        {
            // The menu check, the meter button and the timer change together, so the state reads
            // the same from the menu and from the toolbar.
            viewContinuousRefreshMenu.Checked = true;
            meterPanel.ContRefreshButton.Checked = true;
            timerRefresh.Start();
        }
        /// <summary>
        /// Stops the continuous refresh.
        /// </summary>
        private void StopContinuousRefresh()
        {
            timerRefresh.Stop();
            viewContinuousRefreshMenu.Checked = false;
            meterPanel.ContRefreshButton.Checked = false;
        }

		private void Show8540CtrlSettingsPanel()
		{
            

			// The check mark, which OnMenuPopUp syncs just before the click, means the panel is
			// visible, so a checked item hides it and an unchecked one shows it.
			if (!settingsMenu.Checked)
			{
                if (settingsPanel == null)
                {
                    Assembly assembly = this.GetType().Assembly;
                    string resources = "RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings";

                    // The panel made here uses the same assembly and resource names as the
                    // constructor.
                    settingsPanel = new SettingPanel(assembly, resources, "MainSettings");
                    return;
                }

                settingsPanel.Show();
			}
			else
			{
                settingsPanel.Hide();
			}
		}
		/// <summary>
		/// Runs on the UI thread, because timerRefresh is a Windows Forms timer.
		/// </summary>
		private void OnRefreshTick(object sender, EventArgs e)
		{
			settings.Write("Refresh");
		}
		private void OnPollTick(object sender, EventArgs e)
		{
            // Runs on the UI thread like OnRefreshTick, every 1000 ms from OnLoad until OnClosing
            // stops the timer.
            settings.Write("Poll");
		}
        private void CopyDefaultFriction()
        {
            // Shows a Yes/No prompt built from the reset-friction resource strings.
            MessageBox.Show(RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings.MessageResetFrictionLUT, RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings.ResetFrictionLUT, MessageBoxButtons.YesNo);
        }
        private void OverwriteFrictionLUT()
        {
            // This is the same QC-mode test OnLoad uses before adding the menu item that leads
            // here.
            if (LV8540Ctrl.GetApp().ProgramMode == LVApp.ExecutingMode.QCMode)
            {
                MessageBox.Show(RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings.MessageOverwriteFrictionLUT, RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings.OverwriteFrictionLUT, MessageBoxButtons.YesNo);
            }

        }
        private void OnCreateFrictionLUT(object sender, EventArgs e)
        {
            OverwriteFrictionLUT();
        }

        private void LV8540CtrlModuleForm_Activated(object sender, System.EventArgs e)
        {        
           
            // Each activation makes the same Win32 SetWindowPos call with a fixed insert-after
            // value and flags.
            Win32.SetWindowPos((uint)(int)this.Handle, -2, 50, 50, 0, 0, 0x0043);      
        }

        private void LV8540CtrlModuleForm_Deactivate(object sender, System.EventArgs e)
        {
          
            // Deactivation makes two calls back to back; the second matches the call made on
            // activation.
            Win32.SetWindowPos((uint)(int)this.Handle, -1, 50, 50, 0, 0, 0x0043);
            Win32.SetWindowPos((uint)(int)this.Handle, -2, 50, 50, 0, 0, 0x0043);

        }
        #endregion Custom methods
        public SettingPanel SettingsPanel
        {
            get {return settingsPanel;}
        }

         public LV8540CtrlSettings Settings8540
        {
            get {return settings;}
        }
        
        public LV8540CtrlGraphicPanel MeterPanel
        {
            get { return meterPanel; }
        }

        public LV8540CtrlDiagramPanel DiagramPanel
        {
            get { return diagramPanel; }
        }

        public LV8540CtrlFrontPanelForm FrontPanel
        {
            get { return frontPanel; }
        }
        
        /// <summary>
        /// Handles settings-panel dock changes: when the panel docks left or right and the dock
        /// panel is at least 230 wide, the panel's side is fixed at 230 and the other side gets the
        /// remainder. For example, width 940 docked right gives right 230 and left 710; floating,
        /// narrower, or other dock states leave both portions as they were.
        /// </summary>
        public void ReSize(object sender, EventArgs e)
        {
            if (this.settingsPanel.DockState.Equals(DockState.DockLeft) && this.dockPanel.Width >= 230)
            {
                this.dockPanel.DockLeftPortion = 230;
                this.dockPanel.DockRightPortion = this.dockPanel.Width-230;
            }
            else if (this.settingsPanel.DockState.Equals(DockState.DockRight) && this.dockPanel.Width >= 230)
            {
                this.dockPanel.DockRightPortion = 230;
                this.dockPanel.DockLeftPortion = this.dockPanel.Width-230;
            }
        }

        /// <summary>
        /// The menu items switch first, continuous refresh starts, OpStatus is set only when it is
        /// not already Start, and then "Start" is written. The guard keeps a call that came from
        /// OnSettingsChanged from assigning the value again.
        /// </summary>
        public void ViewStart()
        {
            optionsStartMenu.Enabled = false;
            optionsStopMenu.Enabled = true;
            StartContinuousRefresh();

            if ((StartStopStatus)settings["OpStatus"].Value != StartStopStatus.Start)
                settings["OpStatus"].Value = StartStopStatus.Start;
            settings.Write("Start");
        }

        /// <summary>
        /// Unlike ViewStart, this does not stop continuous refresh; it only flips the menu items,
        /// makes OpStatus Stop when needed, and writes "Stop".
        /// </summary>
        public void ViewStop()
        {
            optionsStartMenu.Enabled = true;
            optionsStopMenu.Enabled = false;

            if ((StartStopStatus)settings["OpStatus"].Value != StartStopStatus.Stop)
                settings["OpStatus"].Value = StartStopStatus.Stop;
            settings.Write("Stop");
        }
        /// <summary>
        /// Toolbar buttons on the meter panel use the same ids and switch as the menu, so the two
        /// cannot drift apart in behavior.
        /// </summary>
        public void OnMeterToolbarButton(string id)
        {
            ProcessCommand(id);
        }
        /// <summary>
        /// Sets only the setting; the menu update and the "Stop" write are left to the OpStatus
        /// handler subscribed in the constructor.
        /// </summary>
        public void Stop8540()
        {
            settings["OpStatus"].Value = StartStopStatus.Stop;
        }

        /// <summary>
        /// Members are numbered in order from 0 to 16, and the frictionCompState field starts at
        /// None.
        /// </summary>
        private enum FrictionState
        {
            None = 0,
            _50RPM = 1,
            _150RPM = 2,
            _250RPM = 3,
            _375RPM = 4,
            _500RPM = 5,
            _750RPM = 6,
            _1000RPM = 7,
            _1250RPM = 8,
            _1500RPM = 9,
            _1750RPM = 10,
            _2000RPM = 11,
            _2250RPM = 12,
            _2500RPM = 13,
            Aborted = 14,
            Fault = 15,
            End = 16,
        }
	}
}
