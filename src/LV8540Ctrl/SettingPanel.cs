/*
 * Shows a Setting object in a property grid inside a dockable panel, keeps the panel title and the
 * setting's labels translated, and switches a fixed list of settings between SI and imperial
 * units. InitGrid binds a setting and repaints the grid whenever the setting raises
 * RefreshNotification. UnitsChanged stores the unit code first, because every converter reads it,
 * then rescales the values on the main form's Settings8540 and swaps their name and description
 * keys. The mouse wheel, over either the panel or the grid, steps the selected setting through its
 * converter. Closing only hides the panel.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using RaltaLia.Localization;
using RaltaLia.Settings;
using RaltaLia.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;


namespace RaltaLia.Instruments.LV8540Ctrl
{
	public class SettingPanel : DockContent
	{
		/// <summary>
		/// Unit code set only by UnitsChanged: 0 or 1 selects SI, any other value imperial. It
		/// starts at 0, so the panel begins in SI.
		/// </summary>
		private int units;
		private System.ComponentModel.IContainer components;
		private LVPropertyGrid propertyGrid;

		/// <summary>
		/// Constructor
		/// </summary>
		public SettingPanel(Assembly assembly, string ressources, string key)
			: this()
		{
			// These fields are stored before the title lookup so that Translate can repeat the
			// same lookup later; an empty resource name or key skips the title both here and
			// there.
			strRes = ressources;
			strKey = key;
			resAssembly = assembly;

			if (strRes != "" && strKey != "")
				LVThreadSafe.SetText(this, Setting.GetText(assembly, strRes, strKey));
		}

		protected string strRes = "";
		protected string strKey = "";
		protected Assembly resAssembly;

		public SettingPanel()
		{
			InitializeComponent();
			// Both handlers are needed because wheel events go to whichever control has focus, the
			// panel or the grid.
			this.MouseWheel += new MouseEventHandler(OnMouseWheel);
			propertyGrid.MouseWheel += new MouseEventHandler(OnMouseWheel);
		}


		/// <summary>
		/// Initialize the property grid with the custom setting
		/// </summary>
		public void InitGrid(Setting setting)
		{
			// The handler is attached before the setting is bound, so refresh requests raised from
			// then on repaint the grid. Each call adds one more handler to the setting it
			// receives.
			setting.RefreshNotification += new EventHandler(OnRefreshNotification);
			// Labels are translated before the setting is bound, so the grid's first paint already
			// shows translated names.
			setting.Translate();

			propertyGrid.SelectedObject = setting;
			this.RefreshGrid();

		}

		/// <summary>
		/// Refresh grid when needed
		/// </summary>
		private void OnRefreshNotification(object sender, EventArgs e)
		{
			this.RefreshGrid();
		}

		/// <summary>
		/// Translation
		/// </summary>
		public override void OnTranslate(object paramSender, EventArgs paramEvent)
		{
			base.OnTranslate(paramSender, paramEvent);
			this.Translate();
		}

		public int Units
		{
			get { return units;}
		}

		/// <summary>
		/// Translate the text
		/// </summary>
		public void Translate()
		{
			if (strRes != "" && strKey != "")
				LVThreadSafe.SetText(this, Setting.GetText(resAssembly, strRes, strKey));

			// Only a Setting knows how to translate itself; any other selected object keeps its
			// labels.
			if (propertyGrid.SelectedObject is Setting)
			{
				((Setting)propertyGrid.SelectedObject).Translate();
			}
		}

		/// <summary>
		/// Works only when the grid is sorted by category. It climbs from the selected item to the
		/// root and opens or closes the first top-level item whose label equals the category text.
		/// If nothing is selected, the null access throws inside the try block and the call does
		/// nothing.
		/// </summary>
		public void ExpandCategory(string category, bool expand)
		{
			GridItem gridItem = propertyGrid.SelectedGridItem;
			GridItem parentitem;

			if (propertyGrid != null && propertyGrid.SelectedObject != null)
			{
				if (propertyGrid.PropertySort == PropertySort.Categorized ||
				propertyGrid.PropertySort == PropertySort.CategorizedAlphabetical)
				{
					try
					{
						if (gridItem.Parent != null)
							parentitem = gridItem.Parent;
						else
							parentitem = gridItem;
						while (parentitem.Parent != null)
							parentitem = parentitem.Parent;
						foreach (GridItem child in parentitem.GridItems)
						{
							if (child.Label == category)
							{
								child.Expanded = expand;
								break;
							}
						}
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Manually refresh the grid values
		/// </summary>
		public void RefreshGrid()
		{
			LVThreadSafe.Refresh(propertyGrid);
		}

		/// <summary>
		/// unitsType is stored even when unitSwitch is false. The values are assumed to be in the
		/// other unit system, so each call with unitSwitch true rescales them once more.
		/// </summary>
		public void UnitsChanged(int unitsType, bool unitSwitch)
		{
			units = unitsType;

			if (unitSwitch == true)
			{
				// Values are converted before the labels change; the two steps are independent,
				// but both depend on the unit code just stored.
				this.ConvertSettingsValue();

				this.ModifyPropertyGrid();
			}
		}

		/// <summary>
		/// A property name that is not in Settings8540 is skipped quietly, so the lists below can
		/// include settings that are not present.
		/// </summary>
		private void ModifyPropertyUnits(string propertyName, string siName, string siDesc, string imperialName, string imperialDesc)
		{
			LV8540CtrlModuleForm mainForm = (LV8540CtrlModuleForm)LV8540Ctrl.GetApp().MainForm;
			if (mainForm.Settings8540[propertyName] == null)
				return;

			if ((units == 0) || (units == 1))	//SI
			{
				mainForm.Settings8540[propertyName].NameKey = siName;
				mainForm.Settings8540[propertyName].DescriptionKey = siDesc;
			}
			else
			{
				mainForm.Settings8540[propertyName].NameKey = imperialName;
				mainForm.Settings8540[propertyName].DescriptionKey = imperialDesc;
			}
		}

		private void ModifyPropertyGrid()
		{
			ModifyPropertyUnits("CvTco", "SettingCvTCOName", "SettingCvTCODesc", "SettingCvTCOFahrenheitName", "SettingCvTCOFahrenheitDesc");
			ModifyPropertyUnits("TcTco", "SettingTcTCOName", "SettingTcTCODesc", "SettingTcTCOFahrenheitName", "SettingTcTCOFahrenheitDesc");
			ModifyPropertyUnits("DVTco", "SettingDVTCOName", "SettingDVTCODesc", "SettingDVTCOFahrenheitName", "SettingDVTCOFahrenheitDesc");
			ModifyPropertyUnits("DTTco", "SettingDTTCOName", "SettingDTTCODesc", "SettingDTTCOFahrenheitName", "SettingDTTCOFahrenheitDesc");
			ModifyPropertyUnits("TscTco", "SettingTscTCOName", "SettingTscTCODesc", "SettingTscTCOFahrenheitName", "SettingTscTCOFahrenheitDesc");
			ModifyPropertyUnits("DTdTdt", "SettingDTdTdtName", "SettingDTdTdtDesc", "SettingDTdTdtFahrenheitName", "SettingDTdTdtFahrenheitDesc");
			ModifyPropertyUnits("TscStep1dTdt", "SettingTscStep1dTdtName", "SettingTscStep1dTdtDesc", "SettingTscStep1dTdtFahrenheitName", "SettingTscStep1dTdtFahrenheitDesc");

			// The three torque settings share one pair of label keys per unit system.
			ModifyPropertyUnits("TqTorque2Quad", "SettingTqTorqueName", "SettingTqTorqueDesc", "SettingTqTorqueLbfName", "SettingTqTorqueLbfDesc");
			ModifyPropertyUnits("TqCTPrimeMoverCW", "SettingTqTorqueName", "SettingTqTorqueDesc", "SettingTqTorqueLbfName", "SettingTqTorqueLbfDesc");
			ModifyPropertyUnits("TqCTPrimeMoverCCW", "SettingTqTorqueName", "SettingTqTorqueDesc", "SettingTqTorqueLbfName", "SettingTqTorqueLbfDesc");
			ModifyPropertyUnits("MlFrictionTorque", "SettingMlFrictionTorqueName", "SettingMlFrictionTorqueDesc", "SettingMlFrictionTorqueLbfName", "SettingMlFrictionTorqueLbfDesc");
			ModifyPropertyUnits("TsStartTorque", "SettingTsStartTorqueName", "SettingTsStartTorqueDesc", "SettingTsStartTorqueLbfName", "SettingTsStartTorqueLbfDesc");
			ModifyPropertyUnits("TsFinishTorque", "SettingTsFinishTorqueName", "SettingTsFinishTorqueDesc", "SettingTsFinishTorqueLbfName", "SettingTsFinishTorqueLbfDesc");

			ModifyPropertyUnits("MlInertia", "SettingMlInertiaName", "SettingMlInertiaDesc", "SettingMlInertiaLbName", "SettingMlInertiaLbDesc");
			ModifyPropertyUnits("CxInertia", "SettingCxInertiaName", "SettingCxInertiaDesc", "SettingCxInertiaLbName", "SettingCxInertiaLbDesc");
			ModifyPropertyUnits("HtInertia", "SettingHtInertiaName", "SettingHtInertiaDesc", "SettingHtInertiaLbName", "SettingHtInertiaLbDesc");
			ModifyPropertyUnits("WtAirDensity", "SettingWtAirDensityName", "SettingWtAirDensityDesc", "SettingWtAirDensityLbName", "SettingWtAirDensityLbDesc");
			ModifyPropertyUnits("WtWindSpeed", "SettingWtWindSpeedName", "SettingWtWindSpeedDesc", "SettingWtWindSpeedMphName", "SettingWtWindSpeedMphDesc");

			ModifyPropertyUnits("LinFrictionCoeff", "SettingLinFrictionCoeffName", "SettingLinFrictionCoeffDesc", "SettingLinFrictionCoeffLbfName", "SettingLinFrictionCoeffLbfDesc");
			ModifyPropertyUnits("CxFrictionCoeff", "SettingCxFrictionCoeffName", "SettingCxFrictionCoeffDesc", "SettingCxFrictionCoeffLbfName", "SettingCxFrictionCoeffLbfDesc");
			ModifyPropertyUnits("SqFrictionCoeff", "SettingSqFrictionCoeffName", "SettingSqFrictionCoeffDesc", "SettingSqFrictionCoeffLbfName", "SettingSqFrictionCoeffLbfDesc");
			ModifyPropertyUnits("CxFrictionCoeff2", "SettingCxFrictionCoeff2Name", "SettingCxFrictionCoeff2Desc", "SettingCxFrictionCoeff2LbfName", "SettingCxFrictionCoeff2LbfDesc");
		}

		/// <summary>
		/// Cancelling the close and hiding keeps this instance and its bound setting, so the panel
		/// can be shown again without calling InitGrid again.
		/// </summary>
		private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.Hide();
			e.Cancel = true;
		}

		private void OnMouseWheel(object sender, MouseEventArgs e)
		{
			int value = 0;
			int xPos = 0;
			int yPos = 0;
			bool isCtrlPressed = false;

			if (!IsDisposed)
			{

				if (propertyGrid.SelectedObject == null)
					return;
				if (propertyGrid.SelectedGridItem.PropertyDescriptor != null
					&& typeof(Setting).IsInstanceOfType(propertyGrid.SelectedObject) == true)
				{
					SettingModifier settingModifier = ((Setting)propertyGrid.SelectedObject)[propertyGrid.SelectedGridItem.PropertyDescriptor.Name];

					// The interface is looked up by name, and only settings whose converter type
					// implements it react to the wheel. Read-only settings are left unchanged.
					if (settingModifier.TypeConverter.GetInterface("IStepConverter") != null)
					{
						// One standard wheel notch of 120 gives a step of 1. For example, Delta
						// -240 gives -2, while a fine-grained Delta of 60 truncates to 0.
						value = (int)(e.Delta / 120.0);
						xPos = e.X;
						yPos = e.Y;

						if (settingModifier.ReadOnly == false)
						{
							// True only when Ctrl is the sole modifier held; Ctrl with Shift gives
							// false.
							isCtrlPressed = (Control.ModifierKeys == Keys.Control);
							((IStepConverter)settingModifier.Converter).MouseWheel(value, xPos, yPos, isCtrlPressed, settingModifier);
							this.RefreshGrid();
						}
					}
				}
			}
		}

		private void OnShown(object sender, EventArgs e)
		{
			// Runs on the first show, once the grid has its real size.
			propertyGrid.SetSpitterTo(170);
		}

		private enum ConvertTypesEnum
		{
			Torque, Temperature, Inertia, Speed, Density, Friction, LinearFriction, DerivatedTemperature
		};


		/// <summary>
		/// Each entry is rescaled by ConvertPropertyAttributes; the grid is repainted once after
		/// all entries are done.
		/// </summary>
		private void ConvertSettingsValue()
		{
			this.ConvertPropertyAttributes("CvTco", ConvertTypesEnum.Temperature);
			this.ConvertPropertyAttributes("TcTco", ConvertTypesEnum.Temperature);
			this.ConvertPropertyAttributes("DVTco", ConvertTypesEnum.Temperature);
			this.ConvertPropertyAttributes("DTTco", ConvertTypesEnum.Temperature);
			this.ConvertPropertyAttributes("DTdTdt", ConvertTypesEnum.DerivatedTemperature);
			this.ConvertPropertyAttributes("TscTco", ConvertTypesEnum.Temperature);
			this.ConvertPropertyAttributes("TscStep1dTdt", ConvertTypesEnum.DerivatedTemperature);

			this.ConvertPropertyAttributes("TqTorque2Quad", ConvertTypesEnum.Torque);
			this.ConvertPropertyAttributes("TqCTPrimeMoverCW", ConvertTypesEnum.Torque);
			this.ConvertPropertyAttributes("TqCTPrimeMoverCCW", ConvertTypesEnum.Torque);

			this.ConvertPropertyAttributes("MlInertia", ConvertTypesEnum.Inertia);
			this.ConvertPropertyAttributes("MlFrictionTorque", ConvertTypesEnum.Torque);
			this.ConvertPropertyAttributes("TsStartTorque", ConvertTypesEnum.Torque);
			this.ConvertPropertyAttributes("TsFinishTorque", ConvertTypesEnum.Torque);
			this.ConvertPropertyAttributes("WtWindSpeed", ConvertTypesEnum.Speed);
			this.ConvertPropertyAttributes("WtAirDensity", ConvertTypesEnum.Density);
			this.ConvertPropertyAttributes("HtInertia", ConvertTypesEnum.Inertia);
			this.ConvertPropertyAttributes("CxInertia", ConvertTypesEnum.Inertia);

			this.ConvertPropertyAttributes("LinFrictionCoeff", ConvertTypesEnum.Friction);
			this.ConvertPropertyAttributes("CxFrictionCoeff", ConvertTypesEnum.Friction);
			this.ConvertPropertyAttributes("SqFrictionCoeff", ConvertTypesEnum.Friction);
			this.ConvertPropertyAttributes("CxFrictionCoeff2", ConvertTypesEnum.Friction);

			propertyGrid.Refresh();
		}

		/// <summary>
		/// Up, Bottom, Value and DefaultValue all go through the same factor, so the limits and the
		/// default stay consistent with the value. All four are read before any is written back.
		/// </summary>
		private void ConvertPropertyAttributes(string propertyName, ConvertTypesEnum type)
		{
			LV8540CtrlModuleForm mainForm = (LV8540CtrlModuleForm)LV8540Ctrl.GetApp().MainForm;
			if (mainForm.Settings8540[propertyName] == null)
				return;

			float up = this.ConvertToType((float)mainForm.Settings8540[propertyName].Up, type);
			float bottom = this.ConvertToType((float)mainForm.Settings8540[propertyName].Bottom, type);
			float value = ConvertToType((float)mainForm.Settings8540[propertyName].Value, type);
			float defaultValue = ConvertToType((float)mainForm.Settings8540[propertyName].DefaultValue, type);

			mainForm.Settings8540[propertyName].Up = up;
			mainForm.Settings8540[propertyName].Bottom = bottom;
			mainForm.Settings8540[propertyName].Value = value;
			mainForm.Settings8540[propertyName].DefaultValue = defaultValue;
		}

		/// <summary>
		/// Maps each category to its converter. LinearFriction has no case here.
		/// </summary>
		private float ConvertToType(float value, ConvertTypesEnum type)
		{
			float result = 0;

			switch (type)
			{
				case ConvertTypesEnum.Torque: result = this.ConvertTorque(value); break;
				case ConvertTypesEnum.Temperature: result = this.ConvertTemperature(value); break;
				case ConvertTypesEnum.Inertia: result = this.ConvertInertia(value); break;
				case ConvertTypesEnum.Speed: result = this.ConvertSpeed(value); break;
				case ConvertTypesEnum.Density: result = this.ConvertDensity(value); break;
				case ConvertTypesEnum.Friction: result = this.ConvertFriction(value); break;
				case ConvertTypesEnum.DerivatedTemperature: result = this.ConvertDerivatedTemperature(value); break;
				default: break;
			}
			
			return result;
		}

		/// <summary>
		/// Each converter divides, or for temperature subtracts 32 and divides, when the target is
		/// SI, and applies the inverse for imperial. It rounds through a "0.##"-style format string
		/// and parses the text back. Formatting and parsing both use the current culture, so the
		/// decimal separator matches. For example, torque 10 becomes 88.5 in imperial and returns
		/// to 10 in SI.
		/// </summary>
		private float ConvertTorque(float value)
		{
			if ((units == 0) || (units == 1)) // SI
				return (float)Convert.ToDouble(String.Format("{0:0.##}", value / 8.85f));
			
			else	//Inmperial
				return (float)Convert.ToDouble(String.Format("{0:0.##}", value * 8.85f));
		}

		/// <summary>
		/// For example, 100 converted to imperial gives 100 × 1.8 + 32 = 212, and 212 converted to
		/// SI gives (212 − 32) / 1.8 = 100.
		/// </summary>
		private float ConvertTemperature(float value)
		{
			if ((units == 0) || (units == 1))	// SI
				return (float)Convert.ToDouble(String.Format("{0:0.##}", (value - 32f) / 1.8f));

			else	//Inmperial
				return (float)Convert.ToDouble(String.Format("{0:0.##}", value * 1.8f + 32f));
		}

		/// <summary>
		/// Converts a rate of change of temperature. Only the 1.8 scale applies, with no 32 offset;
		/// for example, 5 becomes 9 in imperial.
		/// </summary>
		private float ConvertDerivatedTemperature(double value)
		{
			if ((units == 0) || (units == 1))	// SI
				return (float)Convert.ToDouble(String.Format("{0:0.##}", value / 1.8f));

			else	//Imperial
				return (float)Convert.ToDouble(String.Format("{0:0.##}", value * 1.8f));
		}

		/// <summary>
		/// Rounds to three decimals, so SI values smaller than about 0.0005 after division become
		/// 0.
		/// </summary>
		private float ConvertInertia(float value)
		{
			if ((units == 0) || (units == 1))	// SI
				return (float)Convert.ToDouble(String.Format("{0:0.###}", value / 23.73036f));

			else	//Inmperial
				return (float)Convert.ToDouble(String.Format("{0:0.###}", value * 23.73036f));
		}

		/// <summary>
		/// Rounds to a single decimal, so repeated switching can drift. For example, 10 converts to
		/// SI as 4.4704, which is stored as 4.5; converting back gives 10.066, which is stored as
		/// 10.1.
		/// </summary>
		private float ConvertSpeed(float value)
		{
			if ((units == 0) || (units == 1))	// SI
				return (float)Convert.ToDouble(String.Format("{0:0.#}", value / 2.2369363f));

			else	//Inmperial
				return (float)Convert.ToDouble(String.Format("{0:0.#}", value * 2.2369363f));
		}

		private float ConvertDensity(float value)
		{
			if ((units == 0) || (units == 1))	// SI
				return (float)Convert.ToDouble(String.Format("{0:0.##}", value / 0.062428f));

			else	//Inmperial
				return (float)Convert.ToDouble(String.Format("{0:0.##}", value * 0.062428f));
		}

		/// <summary>
		/// Rounds to four decimals.
		/// </summary>
		private float ConvertFriction(float value)
		{
			if ((units == 0) || (units == 1))	// SI
				return (float)Convert.ToDouble(String.Format("{0:0.####}", value / 0.22480895f));

			else	//Inmperial
				return (float)Convert.ToDouble(String.Format("{0:0.####}", value * 0.22480895f));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a grid anchored to all four edges, with no help pane or toolbar and with
		/// categorized sorting, which ExpandCategory requires. It also hooks the Closing and Shown
		/// handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.propertyGrid = new LVPropertyGrid();
			this.SuspendLayout();
			// 
			// propertyGrid
			// 
			this.propertyGrid.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.propertyGrid.HelpVisible = false;
			this.propertyGrid.Location = new System.Drawing.Point(1, 1);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.PropertySort = PropertySort.Categorized;
			this.propertyGrid.Size = new System.Drawing.Size(290, 264);
			this.propertyGrid.TabIndex = 0;
			this.propertyGrid.ToolbarVisible = false;
			// 
			// SettingPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Controls.Add(this.propertyGrid);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "SettingPanel";
			this.mHelpProvider.SetShowHelp(this, true);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
			this.Shown += new EventHandler(this.OnShown);
			this.ResumeLayout(false);

		}
	}
}
