/*
 * Drives a docked control panel for a load: a knob, a start/stop button and four visible meters
 * for speed, torque, power and energy. On Load it takes the module form's settings, calls
 * SelectLoad to lay out the controls, build the meters and set translated text, and then
 * subscribes to setting changes. SetMeterData receives speed and torque readings, derives power
 * from them and adds to the energy total while continuous refresh is checked. The knob's 0–100
 * travel maps linearly onto the Bottom–Up range of the Torque or Speed setting, chosen by LdType.
 * The `units` field selects the conversion direction used for torque and power.
 */
namespace RaltaLia.Instruments.LV8540Ctrl
{
    using RaltaLia.Acq;
    using RaltaLia.AcqInterfaces;
    using RaltaLia.LVDacEms.LVEmsCommon;
    using RaltaLia.LVDacEms.LVEmsCommon.LVEms8540;
    using RaltaLia.Localization;
    using RaltaLia.Settings;
    using RaltaLia.Windows.Forms;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;
    using WeifenLuo.WinFormsUI.Docking;
    using RaltaLia.Instruments.LV8540Ctrl.Resources.Translation;

    public class LV8540CtrlGraphicPanel : DockContent, ITranslatableContainer
    {
		public enum MeterIndex
		{
			Voltage_Speed = 0,
			Current_Torque = 1,
			Power = 2, 
			Energy = 3,
			Temperature = 4
		};
		/// <summary>
		/// GetMeterTypeDesc reads these Description attributes by reflection to name the meter
		/// types built in UpdateLdMeters.
		/// </summary>
		public enum MeterType
		{
			[System.ComponentModel.Description("Speed")]
			Speed,
			[System.ComponentModel.Description("Torque")]
			Torque,
			[System.ComponentModel.Description("Power")]
			Power,
			[System.ComponentModel.Description("Energy")]
			Energy,
			[System.ComponentModel.Description("Temperature")]
			Temperature
		};

		private delegate void OnSettingsChangedThreadSafe(object obj, SettingEventArgs args);

        private int nbRow = 1, nbColumn = 6;

		private LVGraphicCenterLinAxis graphicVAxis = new LVGraphicCenterLinAxis();
		private LVGraphicCenterLinAxis graphicHAxis = new LVGraphicCenterLinAxis();
		private LVKnobBtn knobBtn;
		private LVButton buttonStartStop;
		private LVLabel labelStartStop;
		private LVGraphicPointCurve curveTN = new LVGraphicPointCurve();
		private System.Drawing.PointF[] dataTN = new System.Drawing.PointF[20];
		private LVGroupBox metersGroupBox;
		private LVCheckBox refreshButton;
		private LVCheckBox contRefreshButton;
		/// <summary>
		/// Each table row is an (x, y) pair with x running from -100 to 100; this table has 20
		/// rows, with y at 4 for negative x and -4 for positive x.
		/// </summary>
		private float[,] ptFlyWheel = {{-100, 4}, {-90, 4}, {-80, 4}, {-70, 4}, {-60, 4}, {-50, 4},
									{-40, 4}, {-30, 4}, {-20, 4}, {-10, 4}, {10, -4.0f}, {20, -4.0f}, {30, -4.0f},
									{40, -4.0f}, {50, -4.0f}, {60, -4.0f}, {70, -4.0f}, {80, -4.0f}, {90, -4.0f}, {100, -4.0f}};
		private float[,] ptUserDefined = {{-100, 0}, {-90, 0}, {-80, 0}, {-70, 0}, {-60, 0}, {-50, 0}, {-40, 0},
									{-30, 0}, {-20, 0}, {-10, 0}, {10, 0}, {20, 0}, {30, 0}, {40, 0}, {50, 0}, {60, 0},
									{70, 0}, {80, 0}, {90, 0}, {100, 0}};
		/// <summary>
		/// The rows at x = -0.01 and 0.01 make y jump from 5 to -5 across zero, so y changes sign
		/// at the origin.
		/// </summary>
		private float[,] ptFan = {{-100, 100}, {-91, 83}, {-82, 67}, {-73, 53}, {-64, 41}, {-55, 30}, {-45, 21},
                                    {-36, 13}, {-27, 7}, {-18, 4}, {-9, 1}, {-0.01f, 5}, {0.01f, -5},
			                                {9, -1}, {18, -4}, {27, -7}, {36, -13}, {45, -21}, {55, -30}, {64, -41}, {73, -53}, {82, -67}, {91, -83}, {100, -100} };
		private float[,] ptGrinder = {{-100, 100}, {-90, 96}, {-80, 92}, {-70, 88}, {-60, 84}, {-50, 80}, {-40, 76}, 
			                            {-30, 70}, {-20, 50}, {-10, 30}, {-5, 50}, {-0.01f, 100}, {0.01f, -100}, 
			                                              {5, -50}, {10, -30}, {20, -50}, {30, -70}, {40, -76}, {50, -80}, {60, -84}, {70, -88}, {80, -92}, {90, -96}, {100, -100} };
		private float[,] ptConveyor = {{-100, 100}, {-91, 100}, {-82, 100}, {-73, 100}, {-64, 100}, {-55, 100}, {-45, 100}, {-36, 100}, {-27, 100}, {-18, 100}, {-9, 100},
			{9, -100}, {18, -100}, {27, -100}, {36, -100}, {45, -100}, {55, -100}, {64, -100}, {73, -100}, {82, -100}, {91, -100}, {100, -100} };
		private float[,] ptCalender = {{-100, 100}, {-91, 93}, {-82, 85}, {-73, 78}, {-64, 71}, {-55, 64}, {-45, 56}, {-36, 49}, {-27, 42}, {-18, 35}, {-9, 27}, {-0.01f, 20}, {0.01f, -20},
			{9, -27}, {18, -35}, {27, -42}, {36, -49}, {45, -56}, {55, -64}, {64, -71}, {73, -78}, {82, -85}, {91, -93}, {100, -100} };
		private float[,] ptCrane = {{-100, 100}, {-91, 100}, {-82, 100}, {-73, 100}, {-64, 100}, {-55, 100}, {-45, 100}, {-36, 100}, {-27, 100}, {-18, 100}, {-9, 100},
			{9, 100}, {18, 100}, {27, 100}, {36, 100}, {45, 100}, {55, 100}, {64, 100}, {73, 100}, {82, 100}, {91, 100}, {100, 100} };
		private LVLabel labelMachineParam;
		private System.Windows.Forms.Panel groupBoxMachineParam;
        private LVStatusBar statusBar;
		/// <summary>
		/// Tick count of the previous SetMeterData call, or of the last toggle of continuous
		/// refresh; it bounds each energy interval.
		/// </summary>
		private long lastTime;
		/// <summary>
		/// Set by SelectLoad; while it is false, SetMeterData shows power unconverted even in HP
		/// units.
		/// </summary>
		private bool loadSwitch;
		private LV8540CtrlSettings settings;
		public Meter meter6;
		public Meter meter2;
		public Meter meter5;
		public Meter meter4;
		public Meter meter1;
		public Meter meter3;
		/// <summary>
		/// Assigned only in UnitsChanged; until that call it holds the enum's zero value.
		/// </summary>
		LVEmsGlobal.UnitsEnum units;
		private bool userDefinedCurveSaved;
        private LVGroupBox knobGroupBox;
		/// <summary>
		/// Assigned in OnLoad; the knob, start/stop, refresh and meter-building code all
		/// dereference it, so they need Load to have run first.
		/// </summary>
		private LV8540CtrlModuleForm moduleForm;

        //******************************GRAPHIC PANEL FUNCTIONS*********************************************
        public LV8540CtrlGraphicPanel()
		{
			// Energy is counted only while continuous refresh runs; starting or stopping it
			// restarts the clock (OnContRefreshCheckedChanged).
			lastTime = DateTime.Now.Ticks;
			InitializeComponent();
			InitializeGraphic();
		}

		public ResourceManager GetRessMgr()
		{
            return LVLanguage.GetTranslateResManager(Assembly.GetExecutingAssembly());
		}

		//*****************************PUBLIC PROPERTIES*****************************
		public Meter Meter1 { get { return meter1; } }
		public Meter Meter2 { get { return meter2; } }
		public Meter Meter3 { get { return meter3; } }
		public Meter Meter4 { get { return meter4; } }
		public Meter Meter5 { get { return meter5; } }
		public Meter Meter6 { get { return meter6; } }
		public CheckBox RefreshButton { get { return refreshButton; } }
		public CheckBox ContRefreshButton { get { return contRefreshButton; } }
        /// <summary>
        /// Sets the knob without raising ValueChanged, so showing a setting's value does not write
        /// it back through OnKnobValueChanged.
        /// </summary>
        public void SetKnobNoEvent(float newValue)
        {
            knobBtn.SetValueNoEvent(newValue);
        }
		//**********************GRAPHIC FUNCTIONS*********************************
		//************************NEW FUNCTIONS************************************
		public virtual void UpdateData(LVAcqData inputData)
		{}

		public void OnMeterSettingChanged(object sender, MeterEventArgs e)
		{
			LV8540Ctrl app = (LV8540Ctrl)LVApp.GetApp(typeof(LV8540Ctrl));
			// Only a Reset on the energy meter clears its value. Every meter setting change is
			// then forwarded to the app so the data table is resent.
			if(sender == meter4 && e.ButtonType == ButtonTypeEnum.Reset)
			{
				((Meter)sender).Value = 0;
			}
			app.SendSettingsForDataTableChanged();
		}
		/// <summary>
		/// The order matters: UpdateLdMeters reads moduleForm and UpdateText reads settings.LdType,
		/// so this needs OnLoad to have assigned both first.
		/// </summary>
		public void SelectLoad()
		{
            loadSwitch = true;
            ShowMachineParameters(true);
			UpdateKnobsAndMetersPosition();
			UpdateMeters();
			UpdateText();
		}

		public void ShowKnob(bool show)
		{
			if(show)
			{
				LVThreadSafe.Show(this.knobGroupBox);
			}
			else
			{
				LVThreadSafe.Hide(this.knobGroupBox);
			}
		}

		public LVStatusBar StatusBar
		{
			get { return statusBar; }
		}

		/// <summary>
		/// Centres the label horizontally in the meters box; with a width of 719 and a label width
		/// of 165 it lands at x = 359 - 82 = 277.
		/// </summary>
		public void SetMachineParamText()
		{
			System.Type type = typeof(RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings);
			LVThreadSafe.SetPropertyFromResKey(labelMachineParam, type, "MachineParam", "Text", null);
			labelMachineParam.Location = new System.Drawing.Point(metersGroupBox.Size.Width / 2 - labelMachineParam.Size.Width / 2, labelMachineParam.Location.Y);
		}

        public void EnableButtons(bool enable)
        {
            LVThreadSafe.SetEnable(buttonStartStop, enable);
            LVThreadSafe.SetEnable(labelStartStop, enable);
        }

        /// <summary>
        /// With the designer's range of 0 to 100 this returns 100.
        /// </summary>
        public float KnobRange()
        {
            return knobBtn.MaxValue - knobBtn.MinValue;
        }

		public override void OnTranslate(Object paramSender, EventArgs paramEvent)
		{
			base.OnTranslate(paramSender, paramEvent);
			UpdateText();
		}

		/// <summary>
		/// data[0] is speed and data[1] is torque. Power is always computed from the raw data[1],
		/// before any torque conversion for display.
		/// </summary>
		public void SetMeterData(float[] data)
		{
			double val;
			double power = 0.0;
			long currentTime;
			
			val = data[0];
			meter1.Precision = "#0";
			meter1.Value = val; 
			
			// In metric units the torque is shown raw; otherwise ConvertTorque multiplies it by
			// 8.850.
			if(units == LVEmsGlobal.UnitsEnum.METRIC || units == LVEmsGlobal.UnitsEnum.METRIC_HP)
			{
				val = data[1];
				meter2.Precision = MeterPrecision(val);
				meter2.Value = val;
			}
			else
			{
                val = ConvertTorque(data[1]);
				meter2.Precision = MeterPrecision(val);
				meter2.Value = val;
			}

			// Multiplying speed by 2π/60 turns revolutions per minute into radians per second; for
			// example, 1500 and 10 give about 1570.8.
			power = data[0] * data[1] * 2 * Math.PI / 60;
			
			// Power is converted only in an HP unit system once loadSwitch is set; ConvertPower
			// then divides by 746, so 1570.8 is shown as about 2.106.
			if(units == LVEmsGlobal.UnitsEnum.METRIC || units == LVEmsGlobal.UnitsEnum.IMPERIAL || !loadSwitch)
			{
				meter3.Precision = MeterPrecision(power);
				meter3.Value = power;
			}
			else
			{
				val = ConvertPower(power);
				meter3.Precision = MeterPrecision(val);
				meter3.Value = val;
			}
			
			// meter4 holds the running energy total. It returns to zero on a Reset in
			// OnMeterSettingChanged and whenever UpdateLdMeters rebuilds the meters.
			val = meter4.Value;

			currentTime = DateTime.Now.Ticks;
			// The elapsed time is measured between successive calls, not at a fixed sample rate.
			// A one-shot refresh, or a reading while continuous refresh is off, adds no energy.
			double time = contRefreshButton.Checked ? currentTime - lastTime : 0;
			lastTime = currentTime;
			// DateTime ticks are 100 ns, so dividing by TicksPerSecond gives seconds.
			time /= TimeSpan.TicksPerSecond;

			// Dividing power times seconds by 3600 gives hours-based energy; 1570.8 over 0.5 s
			// adds about 0.218. The unconverted power is used here even in HP mode.
			val += power * time / 3600;
			
			meter4.Precision = MeterPrecision(val);
			meter4.Value = val;
		}

		/// <summary>
		/// Shifts controls right when the knob is visible. With the knob shown, x = 138, so the
		/// label goes to 132, the button to 154 and the meters to 218; without it, they go to 6, 28
		/// and 92.
		/// </summary>
		public void UpdateKnobsAndMetersPosition()
		{
			int x = 12;
			if(knobGroupBox.Visible)
			{
				x += 126;
			}
			labelStartStop.Left = x - 6;
			buttonStartStop.Left = x + 16;
			x += 80;

			metersGroupBox.Left = x;
			// The label sits centred on the machine-parameter panel's top edge: 54 - 13/2 - 3 =
			// 45.
			labelMachineParam.Location = new Point(metersGroupBox.Size.Width / 2 - labelMachineParam.Size.Width / 2,
                groupBoxMachineParam.Top - labelMachineParam.Height / 2 - 3);
		}

		/// <summary>
		/// `units` must be set first because ConvertTorque and ConvertPower choose their direction
		/// from the new units. Switching to metric divides the shown torque by 8.850, and switching
		/// to imperial multiplies it. UpdateMeters also restarts the energy meter at zero.
		/// </summary>
		public void UnitsChanged(LVEmsGlobal.UnitsEnum unitsType, bool unitSwitch, bool powerUnitsChanged)
		{
			units = unitsType;
			if(unitSwitch)
			{
				double val = meter2.Value;
				meter2.Value = ConvertTorque(val);
			}
			if(powerUnitsChanged)
			{
				double val = meter3.Value;
                meter3.Value = ConvertPower(val);
			}
			UpdateMeters();
			UpdateText();
			UpdateKnobValue(settings.LdType);
		}
        #region Private Functions
		/// <summary>
		/// Runs after InitializeComponent, which creates the meters. It names them Meter0 to
		/// Meter5, tags them 0 to 5 and routes all six through OnMeterSettingChanged.
		/// </summary>
		private void InitializeGraphic()
		{
			this.meter1.Name = "Meter0";
			this.meter1.Value = 0d;
            this.meter1.Tag = 0;
			this.meter1.MeterName = "D1";
			this.meter1.AnalogRange = RaltaLia.Windows.Forms.Meter.Range.Metric;
			this.meter1.MeterSettingChanged += new Meter.MeterSettingChangedHandler(this.OnMeterSettingChanged);

			this.meter2.Name = "Meter1";
			this.meter2.Value = 0d;
			this.meter2.Tag = 1;
			this.meter2.MeterName = "D2";
			this.meter2.AnalogRange = RaltaLia.Windows.Forms.Meter.Range.Metric;
			this.meter2.MeterSettingChanged += new Meter.MeterSettingChangedHandler(this.OnMeterSettingChanged);
			
			this.meter3.Name = "Meter2";
			this.meter3.Value = 0d;
			this.meter3.Tag = 2;
			this.meter3.MeterName = "D3";
			this.meter3.AnalogRange = RaltaLia.Windows.Forms.Meter.Range.Metric;
			this.meter3.MeterSettingChanged += new Meter.MeterSettingChangedHandler(this.OnMeterSettingChanged);
			
			this.meter4.Name = "Meter3";
			this.meter4.Value = 0d;
			this.meter4.Tag = 3;
			this.meter4.MeterName = "D4";
			this.meter4.AnalogRange = RaltaLia.Windows.Forms.Meter.Range.Metric;
			this.meter4.MeterSettingChanged += new Meter.MeterSettingChangedHandler(this.OnMeterSettingChanged);

			this.meter5.Name = "Meter4";
			this.meter5.Value = 0d;
			this.meter5.Tag = 4;
			this.meter5.MeterName = "D5";
			this.meter5.AnalogRange = RaltaLia.Windows.Forms.Meter.Range.Metric;
			this.meter5.MeterSettingChanged += new Meter.MeterSettingChangedHandler(this.OnMeterSettingChanged);

			this.meter6.Name = "Meter5";
			this.meter6.Value = 0d;
			this.meter6.Tag = 5;
			this.meter6.MeterName = "D6";
			this.meter6.AnalogRange = RaltaLia.Windows.Forms.Meter.Range.Metric;
			this.meter6.MeterSettingChanged += new Meter.MeterSettingChangedHandler(this.OnMeterSettingChanged);
		}

		private void OnLoad(object sender, EventArgs e)
		{
			// settings must be assigned before SelectLoad, which reads them through UpdateText.
			moduleForm = (LV8540CtrlModuleForm)LV8540Ctrl.GetApp().MainForm;
			settings = moduleForm.Settings8540;
			SelectLoad();
			moduleForm.Settings8540["LdType"].SettingsChanged += new RaltaLia.Settings.SettingsHandler(OnSettingsChanged);
            settings["Speed"].SettingsChanged += new SettingsHandler(OnSettingsChanged);
            settings["Torque"].SettingsChanged += new SettingsHandler(OnSettingsChanged);
		}
		/// <summary>
		/// Maps the knob linearly, as Bottom + value·(Up − Bottom)/range. With Speed running from
		/// -2500 to 2500, a knob value of 75 gives -2500 + 75·5000/100 = 1250. Load types without a
		/// case change no setting; ExtPowerCtrl drives Speed.
		/// </summary>
		private void OnKnobValueChanged(KnobButtonEventArgs e)
		{
		float range = knobBtn.MaxValue - knobBtn.MinValue;
			switch(moduleForm.Settings8540.LdType)
			{
				case Function.Torque:
					float diff = (float)moduleForm.Settings8540["Torque"].Up - (float)moduleForm.Settings8540["Torque"].Bottom;
					moduleForm.Settings8540["Torque"].Value = (float)moduleForm.Settings8540["Torque"].Bottom +
																	knobBtn.Value * diff / range;
					break;
				case Function.Speed:
				case Function.ExtPowerCtrl:
					float diff2 = (float)moduleForm.Settings8540["Speed"].Up - (float)moduleForm.Settings8540["Speed"].Bottom;
					moduleForm.Settings8540["Speed"].Value = (float)moduleForm.Settings8540["Speed"].Bottom +
						knobBtn.Value * diff2 / range;
					break;
			}
		}

		private void OnKnobGroupBoxVisibleChanged(object sender, EventArgs e)
		{
			UpdateKnobsAndMetersPosition();
		}

		/// <summary>
		/// Any status other than START becomes START, and START becomes STOP.
		/// </summary>
		private void OnButtonStartStop(object sender, EventArgs e)
		{
			if((StartStopStatus)moduleForm.Settings8540["OpStatus"].Value != StartStopStatus.START)
			{
				moduleForm.Settings8540["OpStatus"].Value = StartStopStatus.START;
			}
			else
			{
				moduleForm.Settings8540["OpStatus"].Value = StartStopStatus.STOP;
			}
		}

		/// <summary>
		/// Dispatches on the setting name; names without a case are ignored.
		/// </summary>
		private void OnSettingsChanged(object obj, SettingEventArgs args)
		{
			switch(args.Setting.Name)
			{
				case "SpeedCtrl":
					UpdateVisibility();
					break;
				case "LdType":
					UpdateText();
					UpdateVisibility();
					UpdateKnobValue(settings.LdType);
					UpdateKnobsAndMetersPosition();
					UpdateMeters();
					break;
				case "SpPrimeMoverCW":
					UpdateKnobValue(settings.LdType);
					break;
			}
		}
		/// <summary>
		/// Forwards the button's Tag command ("View.Refresh"), then unchecks the button so it acts
		/// as a momentary button.
		/// </summary>
		private void OnRefreshClick(object sender, EventArgs e)
		{
			moduleForm.OnMeterToolbarButton((string)((Control)sender).Tag);
            refreshButton.Checked = false;
		}

		/// <summary>
		/// This button stays checked; SetMeterData reads that state to decide whether energy
		/// accumulates.
		/// </summary>
		private void OnContRefreshClick(object sender, EventArgs e)
		{
			moduleForm.OnMeterToolbarButton((string)((Control)sender).Tag);
		}

		private void OnContRefreshCheckedChanged(object sender, EventArgs e)
		{
			lastTime = DateTime.Now.Ticks;
		}

		/// <summary>
		/// Returns the enum member's Description text, or an empty string unless exactly one such
		/// attribute is present.
		/// </summary>
		private string GetMeterTypeDesc(MeterType mt)
		{
			Type type = mt.GetType();
			System.Reflection.FieldInfo field = type.GetField(mt.ToString());
			System.ComponentModel.DescriptionAttribute[] descriptions =
				(System.ComponentModel.DescriptionAttribute[])field.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
			if(descriptions.Length == 1)
            {
                return descriptions[0].Description;

            }
			return "";
		}
		private void ShowMachineParameters(bool show)
		{
			if(show)
			{
				LVThreadSafe.Show(groupBoxMachineParam);
				LVThreadSafe.Show(labelMachineParam);
			}
			else
			{
				LVThreadSafe.Hide(groupBoxMachineParam);
				LVThreadSafe.Hide(labelMachineParam);
			}
		}

		/// <summary>
		/// If the knob box was hidden, showing it raises VisibleChanged, which re-runs the layout.
		/// </summary>
		private void UpdateVisibility()
		{
			metersGroupBox.Width = 470;
			this.groupBoxMachineParam.Width = 454;

			meter5.Visible = false;
			meter6.Visible = false;
			ShowKnob(true);
			
		}

		/// <summary>
		/// The inverse of OnKnobValueChanged: (Value − Bottom)·range/(Up − Bottom), so 1250 on a
		/// -2500 to 2500 range gives 75.
		/// </summary>
		private void UpdateKnobValue(Function loadType)
		{
			switch(loadType)
			{
				case Function.Torque:
					float diff = (float)settings["Torque"].Up - (float)settings["Torque"].Bottom;
					SetKnobNoEvent(((float)settings["Torque"].Value - (float)settings["Torque"].Bottom) *
						KnobRange() / diff);
					break;
				case Function.Speed:
				case Function.ExtPowerCtrl:
					float diff2 = (float)settings["Speed"].Up - (float)settings["Speed"].Bottom;
					SetKnobNoEvent(((float)settings["Speed"].Value - (float)settings["Speed"].Bottom) *
						KnobRange() / diff2);
					break;
			}
		}

		/// <summary>
		/// Chooses decimals by magnitude: 1234.5 gets "#0", 157.08 gets "#0.0", 10.0 gets "#0.00"
		/// and 2.1 gets "#0.000".
		/// </summary>
		private string MeterPrecision(double val)
		{
			string precision;
			if(val >= 1000 || val <= -1000)	
                precision = "#0";                   
			else if (val >= 100 || val <= -100) 
				precision = "#0.0";
			else if(val >= 10 || val <= -10)
				precision = "#0.00";
			else
				precision = "#0.000";
			return precision;
		}

		private double ConvertTorque(double value)
		{
			if(units == LVEmsGlobal.UnitsEnum.METRIC ||
               units == LVEmsGlobal.UnitsEnum.METRIC_HP)
			{
				return value / 8.850;
			}
			else
			{
				return value * 8.850;
			}
		}

		private double ConvertPower(double value)
		{
			if(units == LVEmsGlobal.UnitsEnum.METRIC_HP ||
                units == LVEmsGlobal.UnitsEnum.IMPERIAL_HP)
			{
				return value / 746; 
			}
			else
			{
				return value * 746;
			}
		}

		/// <summary>
		/// In metric units this converts Fahrenheit to Celsius (212 becomes 100); otherwise it
		/// converts Celsius to Fahrenheit.
		/// </summary>
		private double ConvertTemperature(double value)
		{
			if(units == LVEmsGlobal.UnitsEnum.METRIC ||
               units == LVEmsGlobal.UnitsEnum.METRIC_HP)
			{
				return (value - 32) / 1.8f;
			}
			else
			{
				return value * 1.8 + 32;
			}
		}

		private void UpdateText()
		{
			System.Type type = typeof(RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings);
			SetMachineParamText();

            LVThreadSafe.SetPropertyFromResKey(metersGroupBox, type, "Meters", "Text", null);
			LVThreadSafe.SetPropertyFromResKey(labelStartStop, type, "StartStop", "Text", null);
			LVThreadSafe.SetPropertyFromResKey(knobBtn, type, "Min", "MinText", null);
			LVThreadSafe.SetPropertyFromResKey(knobBtn, type, "Max", "MaxText", null);
			// Only Speed, ExtPowerCtrl and Torque set the knob box title; any other load type
			// keeps the previous title.
			switch(settings.LdType)
			{
				case Function.Speed:
				case Function.ExtPowerCtrl:
                    LVThreadSafe.SetPropertyFromResKey(knobGroupBox, type, "SettingSpeedName", "Text", null);
					break;
				case Function.Torque:
                    LVThreadSafe.SetPropertyFromResKey(knobGroupBox, type, "SettingTorqueName", "Text", null);
					break;
			}
		}
		private void UpdateMeters()
		{
			UpdateLdMeters();
		}
		private void UpdateLdMeters()
		{
			System.Type type = typeof(RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings);
			meter1.MeterType = new LVMeterType(GetMeterTypeDesc(MeterType.Speed), 0, new LV8540SpeedFunction());
			meter1.Precision = "#0";
			meter1.DigitalValMin = -9999;
			LVThreadSafe.SetPropertyFromResKey(meter1, type, "Speed", "Description", null);

            // SettingsPanel.Units values 0 and 1 use the torque function's default form; any other
            // value is passed to it.
            if (moduleForm.SettingsPanel.Units == 1 || moduleForm.SettingsPanel.Units == 0)
            {
                meter2.MeterType = new LVMeterType(GetMeterTypeDesc(MeterType.Torque), 0, new LV8540TorqueFunction());

            }
            else
            {
                meter2.MeterType = new LVMeterType(GetMeterTypeDesc(MeterType.Torque), 0, new LV8540TorqueFunction(moduleForm.SettingsPanel.Units));
            }        
			meter2.Precision = "#0.00";
			meter2.DigitalValMin = -9999;
			LVThreadSafe.SetPropertyFromResKey(meter2, type, "Torque", "Description", null);

			if(units == LVEmsGlobal.UnitsEnum.METRIC ||
                units == LVEmsGlobal.UnitsEnum.IMPERIAL)
			{
				meter3.MeterType = new LVMeterType(GetMeterTypeDesc(MeterType.Power), 0, new LV8540PowerFunction());
			}
			else
			{
                meter3.MeterType = new LVMeterType(GetMeterTypeDesc(MeterType.Power), 0, new LV8540PowerFunction(moduleForm.SettingsPanel.Units));
			}
			meter3.Precision = "#0.0";
            meter3.DigitalValMin = -9999;
			LVThreadSafe.SetPropertyFromResKey(meter3, type, "Power", "Description", null);

			meter4.MeterType = new LVMeterType(GetMeterTypeDesc(MeterType.Energy), 0, new LV8540EnergyFunction());
			meter4.Precision = "#0.000";
            meter4.DigitalValMin = -9999;
			// Rebuilding the meters zeroes the energy total, so it restarts after SelectLoad, an
			// LdType change or a units change.
			meter4.Value = 0d;
			LVThreadSafe.SetPropertyFromResKey(meter4, type, "Energy", "Description", null);
		}

		/// <summary>
		/// Sets the knob range to 0–100, which KnobRange and both knob mappings rely on. The
		/// refresh buttons' Tag strings are the commands that their click handlers forward.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(LV8540CtrlGraphicPanel));
			knobGroupBox = new LVGroupBox();
			knobBtn = new LVKnobBtn();
			buttonStartStop = new LVButton();
			labelStartStop = new LVLabel();
			metersGroupBox = new LVGroupBox();
			labelMachineParam = new LVLabel();
            contRefreshButton = new LVCheckBox();
            refreshButton = new LVCheckBox();
			meter6 = new Meter();
			meter5 = new Meter();
			meter4 = new Meter();
			meter1 = new Meter();
			meter2 = new Meter();
			meter3 = new Meter();
			groupBoxMachineParam = new System.Windows.Forms.Panel();
			statusBar = new LVStatusBar();
			knobGroupBox.SuspendLayout();
			metersGroupBox.SuspendLayout();
			SuspendLayout();
			// 
			// knobGroupBox
			// 
			knobGroupBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			knobGroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			knobGroupBox.Controls.Add(knobBtn);
			knobGroupBox.Location = new System.Drawing.Point(9, 1);
			knobGroupBox.Margin = new Padding(0);
			knobGroupBox.Name = "knobGroupBox";
			knobGroupBox.Padding = new Padding(0);
			knobGroupBox.Size = new Size(120, 173);
			knobGroupBox.TabIndex = 1;
			knobGroupBox.TabStop = false;
			knobGroupBox.Text = "Title tres long qui depasse les limites";
			knobGroupBox.VisibleChanged += OnKnobGroupBoxVisibleChanged;
			// 
			// knobBtn
			// 
			knobBtn.BackColor = System.Drawing.Color.Transparent;
			knobBtn.DragType = DragType.Spherical;
			knobBtn.FineStep = 1F;
            knobBtn.Invert = false;
			knobBtn.Location = new Point(3, 30);
			knobBtn.MaxAngle = 3630F;
			knobBtn.MaxText = "Max";
			knobBtn.MaxValue = 100F;
			knobBtn.MinAngle = 30F;
			knobBtn.MinText = "Min";
			knobBtn.MinValue = 0F;
			knobBtn.Name = "knobBtn";
			knobBtn.Radius = 50F;
			knobBtn.ShowArrows = true;
			knobBtn.Size = new System.Drawing.Size(112, 143);
			knobBtn.TabIndex = 0;
			knobBtn.TextFont = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			knobBtn.ThickMarkDegre = 30F;
			knobBtn.ThickMarkVisible = true;
			knobBtn.Value = 0F;
			knobBtn.ValueChanged += OnKnobValueChanged;
			// 
			// buttonStartStop
			// 
			buttonStartStop.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;	
			buttonStartStop.BackColor = System.Drawing.SystemColors.Control;
			buttonStartStop.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
			buttonStartStop.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Gray;
			buttonStartStop.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Black;
            buttonStartStop.FlatStyle = FlatStyle.System;
			buttonStartStop.Location = new System.Drawing.Point(155, 70);
			buttonStartStop.Name = "buttonStartStop";
			buttonStartStop.Size = new System.Drawing.Size(41, 41);
			buttonStartStop.TabIndex = 3;
			buttonStartStop.UseVisualStyleBackColor = false;
			buttonStartStop.Click += OnButtonStartStop;
			// 
			// labelStartStop
			// 
			labelStartStop.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			labelStartStop.Location = new System.Drawing.Point(132, 33);
			labelStartStop.Name = "labelStartStop";
			labelStartStop.Size = new System.Drawing.Size(84, 34);
			labelStartStop.TabIndex = 4;
			labelStartStop.Text = "Start/Stop";
			labelStartStop.TextAlign = ContentAlignment.BottomCenter;
			// 
			// metersGroupBox
			// 
			metersGroupBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			metersGroupBox.Controls.Add(labelMachineParam);
			metersGroupBox.Controls.Add(contRefreshButton);
			metersGroupBox.Controls.Add(refreshButton);
			metersGroupBox.Controls.Add(meter6);
			metersGroupBox.Controls.Add(meter5);
			metersGroupBox.Controls.Add(meter4);
			metersGroupBox.Controls.Add(meter1);
			metersGroupBox.Controls.Add(meter2);
			metersGroupBox.Controls.Add(meter3);
			metersGroupBox.Controls.Add(groupBoxMachineParam);
			metersGroupBox.Location = new System.Drawing.Point(216, 1);
			metersGroupBox.Name = "metersGroupBox";
			metersGroupBox.Size = new System.Drawing.Size(719, 173);
			metersGroupBox.TabIndex = 6;
			metersGroupBox.TabStop = false;
			metersGroupBox.Text = "Meters";
			// 
			// labelMachineParam
			// 
			labelMachineParam.AutoSize = true;
			labelMachineParam.Location = new System.Drawing.Point(214, 46);
			labelMachineParam.Name = "labelMachineParam";
			labelMachineParam.Size = new System.Drawing.Size(165, 13);
			labelMachineParam.TabIndex = 4;
			labelMachineParam.Text = "Parameters of machine under test";
			labelMachineParam.TextAlign = ContentAlignment.TopCenter;
			// 
			// contRefreshButton
			// 
			contRefreshButton.Anchor = AnchorStyles.Bottom | (AnchorStyles.Left);
			contRefreshButton.Appearance = Appearance.Button;
			contRefreshButton.Image = ((System.Drawing.Image)(resources.GetObject("contRefreshButton.Image")));
			contRefreshButton.Location = new System.Drawing.Point(30, 24);
			contRefreshButton.Margin = new Padding(0);
			contRefreshButton.Name = "contRefreshButton";
			contRefreshButton.Size = new System.Drawing.Size(24, 23);
			contRefreshButton.TabIndex = 1;
			contRefreshButton.Tag = "View.ContinuousRefresh";
			contRefreshButton.UseVisualStyleBackColor = true;
			contRefreshButton.Click += OnContRefreshClick;
			contRefreshButton.CheckedChanged += OnContRefreshCheckedChanged;
			// 
			// refreshButton
			// 
			refreshButton.Anchor = AnchorStyles.Bottom | (AnchorStyles.Left);
			refreshButton.Appearance = Appearance.Button;
			refreshButton.Image = ((System.Drawing.Image)(resources.GetObject("refreshButton.Image")));
			refreshButton.Location = new System.Drawing.Point(6, 24);
			refreshButton.Margin = new Padding(0);
			refreshButton.Name = "refreshButton";
			refreshButton.Size = new System.Drawing.Size(24, 23);
			refreshButton.TabIndex = 0;
			refreshButton.Tag = "View.Refresh";
			refreshButton.UseVisualStyleBackColor = true;
			refreshButton.Click += OnRefreshClick;
			// 
			// meter6
			// 
			meter6.Active = true;
			meter6.AllowDrop = true;
			meter6.AnalogRange = Meter.Range.Metric;
			meter6.AnalogValue = 0;
			meter6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			meter6.Clipping = false;
			meter6.Description = "PQS1 (E1,I1)";
			meter6.DigitalValMax = 9999D;
			meter6.DigitalValMin = -9999D;
			meter6.DisplayState = DisplayState.Normal;
			meter6.DisplayType = DeviceType.PL;
			meter6.IsEditable = true;
			meter6.IsMeteringEms = false;
			meter6.Location = new System.Drawing.Point(588, 60);
			meter6.MeterFunction = "lvButton1";
			meter6.MeterName = "S1";
			meter6.MeterType = null;
			meter6.Name = "meter6";
			meter6.Precision = "#0.0";
			meter6.Size = new System.Drawing.Size(117, 101);
			meter6.TabIndex = 6;
			meter6.Value = 0D;
			// 
			// meter5
			// 
			meter5.Active = true;
			meter5.AllowDrop = true;
			meter5.AnalogRange = Meter.Range.Metric;
			meter5.AnalogValue = 0;
			meter5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			meter5.Clipping = false;
			meter5.Description = "PQS1 (E1,I1)";
			meter5.DigitalValMax = 9999D;
			meter5.DigitalValMin = -9999D;
			meter5.DisplayState = DisplayState.Normal;
			meter5.DisplayType = DeviceType.PL;
			meter5.IsEditable = true;
			meter5.IsMeteringEms = false;
			meter5.Location = new System.Drawing.Point(469, 60);
			meter5.MeterFunction = "lvButton1";
			meter5.MeterName = "S1";
			meter5.MeterType = null;
			meter5.Name = "meter5";
			meter5.Precision = "#0.0";
			meter5.Size = new System.Drawing.Size(113, 101);
			meter5.TabIndex = 6;
			meter5.Value = 0D;
			// 
			// meter4
			// 
			meter4.Active = true;
			meter4.AllowDrop = true;
			meter4.AnalogRange = Meter.Range.Metric;
			meter4.AnalogValue = 0;
			meter4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			meter4.Clipping = false;
			meter4.Description = "PQS1 (E1,I1)";
			meter4.DigitalValMax = 9999D;
			meter4.DigitalValMin = -9999D;
			meter4.DisplayState = DisplayState.Normal;
			meter4.DisplayType = DeviceType.PL;
			meter4.IsEditable = true;
			meter4.IsMeteringEms = false;
			meter4.Location = new System.Drawing.Point(355, 60);
			meter4.MeterFunction = "lvButton1";
			meter4.MeterName = "S1";
			meter4.MeterType = null;
			meter4.Name = "meter4";
			meter4.Precision = "#0.0";
			meter4.Size = new System.Drawing.Size(108, 101);
			meter4.TabIndex = 6;
			meter4.Value = 0D;
			// 
			// meter1
			// 
			meter1.Active = true;
			meter1.AllowDrop = true;
			meter1.AnalogRange = Meter.Range.Metric;
			meter1.AnalogValue = 0;
			meter1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			meter1.Clipping = false;
			meter1.Description = "PQS1 (E1,I1)";
			meter1.DigitalValMax = 9999D;
			meter1.DigitalValMin = -9999D;
			meter1.DisplayState = DisplayState.Normal;
			meter1.DisplayType = DeviceType.PL;
			meter1.IsEditable = true;
			meter1.IsMeteringEms = false;
			meter1.Location = new System.Drawing.Point(13, 60);
			meter1.MeterFunction = "lvButton1";
			meter1.MeterName = "S1";
			meter1.MeterType = null;
			meter1.Name = "meter1";
			meter1.Precision = "#0.0";
			meter1.Size = new System.Drawing.Size(108, 101);
			meter1.TabIndex = 6;
			meter1.Value = 0D;
			// 
			// meter2
			// 
			meter2.Active = true;
			meter2.AllowDrop = true;
			meter2.AnalogRange = Meter.Range.Metric;
			meter2.AnalogValue = 0;
			meter2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			meter2.Clipping = false;
			meter2.Description = "PQS1 (E1,I1)";
			meter2.DigitalValMax = 9999D;
			meter2.DigitalValMin = -9999D;
			meter2.DisplayState = DisplayState.Normal;
			meter2.DisplayType = DeviceType.PL;
			meter2.IsEditable = true;
			meter2.IsMeteringEms = false;
			meter2.Location = new System.Drawing.Point(127, 60);
			meter2.MeterFunction = "lvButton1";
			meter2.MeterName = "S1";
			meter2.MeterType = null;
			meter2.Name = "meter2";
			meter2.Precision = "#0.0";
			meter2.Size = new System.Drawing.Size(108, 101);
			meter2.TabIndex = 6;
			meter2.Value = 0D;
			// 
			// meter3
			// 
			meter3.Active = true;
			meter3.AllowDrop = true;
			meter3.AnalogRange = Meter.Range.Metric;
			meter3.AnalogValue = 0;
			meter3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			meter3.Clipping = false;
			meter3.Description = "PQS1 (E1,I1)";
			meter3.DigitalValMax = 9999D;
			meter3.DigitalValMin = -9999D;
			meter3.DisplayState = DisplayState.Normal;
			meter3.DisplayType = DeviceType.PL;
			meter3.IsEditable = true;
			meter3.IsMeteringEms = false;
			meter3.Location = new System.Drawing.Point(241, 60);
			meter3.MeterFunction = "lvButton1";
			meter3.MeterName = "S1";
			meter3.MeterType = null;
			meter3.Name = "meter3";
			meter3.Precision = "#0.0";
			meter3.Size = new System.Drawing.Size(108, 101);
			meter3.TabIndex = 6;
			meter3.Value = 0D;
			// 
			// groupBoxMachineParam
			// 
			groupBoxMachineParam.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			groupBoxMachineParam.Location = new System.Drawing.Point(10, 54);
			groupBoxMachineParam.Name = "groupBoxMachineParam";
			groupBoxMachineParam.Size = new System.Drawing.Size(703, 113);
			groupBoxMachineParam.TabIndex = 5;

            // 
            // statusBar
            // 
            statusBar.Location = new System.Drawing.Point(0, 189);
            statusBar.Name = "statusBar";
            statusBar.ShowPanels = true;
            statusBar.Size = new System.Drawing.Size(1253, 22);
            statusBar.SizingGrip = false;
            statusBar.TabIndex = 7;
			// 
			// LV8540CtrlGraphicPanel
			// 
			this.ClientSize = new System.Drawing.Size(1253, 211);
			this.ControlBox = false;
			this.Controls.Add(statusBar);
			this.Controls.Add(this.labelStartStop);
			this.Controls.Add(this.buttonStartStop);
			this.Controls.Add(knobGroupBox);
			this.Controls.Add(metersGroupBox);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
			this.Name = "LV8540CtrlGraphicPanel";
			this.mHelpProvider.SetShowHelp(this, true);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.OnLoad);
			knobGroupBox.ResumeLayout(false);
			metersGroupBox.ResumeLayout(false);
			metersGroupBox.PerformLayout();
			ResumeLayout(false);
		}
        #endregion 
    }
}
