/*
 * Holds the editable settings of the LV8540 control module (function, speed, torque and start/stop
 * status) and pushes each change to the EMS controller. The constructor hooks SettingsChanged on
 * four settings to OnSettingsChanged. That handler first writes the changed value through
 * Write(string). On a function change it also resets one dependent value and reruns
 * UpdateVisibility, so that at most one of Speed and Torque is shown. Write(string) fetches
 * controller instance 0 from the module's acquisition factory on every call, and SelectLoad
 * re-shows the function setting and re-applies the current function.
 */
using System;

using RaltaLia.Settings;
using System.ComponentModel;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.LVDacEms.LVEmsCommon.LVEms8540;
using RaltaLia.Windows.GuiComponents.Forms;

namespace RaltaLia.Instruments.LV8540Ctrl
{
    /// <summary>
    /// Implementation of the <c>Setting</c> class and additional fields for the
    /// LV8540Ctrl module.
    /// </summary>
    public class LV8540CtrlSettings : Setting
    {
        /// <summary>
        /// The category order given to the Translation attributes: 2 for the function category,
        /// 1 for the speed, torque and status settings.
        /// </summary>
        public const Int32 CategoryFunctionOrder = 2;
        public const Int32 CategorySettingsOrder = 1;


        private LVEms8540.Function ldType = LVEms8540.Function.Brake;
        private float speed;
        private float torque;
        private StartStopStatus opStatus;
        private bool loadSwitch = true;

        /// <summary>
        /// Creates <c>LV8540CtrlSetting</c> object and adds settings changed handling for the LV8540Ctrl module.
        /// </summary>
        public LV8540CtrlSettings() : base()
        {
            // Add event handler for any settings that require some special logic
            this["LdType"].SettingsChanged += new SettingsHandler(OnSettingsChanged);
            this["OpStatus"].SettingsChanged += new SettingsHandler(OnSettingsChanged);
            this["Speed"].SettingsChanged += new SettingsHandler(OnSettingsChanged);
            this["Torque"].SettingsChanged += new SettingsHandler(OnSettingsChanged);

            // Limits LdType to three Function values; the LdType setter reads this list and steps
            // past any value that is not in it.
            this["LdType"].AllowedEnumValues = new object[] { LVEms8540.Function.Speed, LVEms8540.Function.Brake, LVEms8540.Function.TorqueSpeed };
        }

        [RaltaLia.Settings.Translation("RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings", CategoryFunctionOrder, "CategoryFunction", "SettingFunctionName", "SettingFunctionDesc")]
        [TypeConverter(typeof(EnumerationConverter))]
        [DefaultValue(LVEms8540.Function.Brake)]
        [Localizable(true)]
        [Browsable(true)]
        [ReadOnly(false)]
        public LVEms8540.Function LdType
        {
            get { return ldType; }
            // Normalises every value through recursive calls to this same setter. A value at or
            // past the count of declared Function values wraps to 0. A value absent from
            // AllowedEnumValues is replaced by its underlying value plus one, which is then
            // checked again, so a disallowed value n becomes n + 1 and the steps repeat until an
            // allowed value is stored.
            set {

                ldType = value;

                if (ldType >= (LVEms8540.Function)Enum.GetValues(typeof(LVEms8540.Function)).Length)
                    LdType = (LVEms8540.Function)0;

                bool found = false;
                for (int i = 0; i < ((object[])this["LdType"].AllowedEnumValues).GetLength(0); i++)
                {
                    if ((int)ldType == (int)((object[])this["LdType"].AllowedEnumValues)[i])
                        found = true;
                }

                // The loop above only records a match and never stops early; the recursion below
                // ends once the stored value is found in the list.
                if (!found)
                    LdType = LdType + 1;
            }
        }

        [RaltaLia.Settings.Translation("RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings", CategorySettingsOrder, "CategorySettings",
        "SettingSpeedName", "SettingSpeedDesc")]
        [RaltaLia.Settings.Validation(typeof(float), 0f, 1800f, "0.0", false)]
        [RaltaLia.Settings.Step(1f, 0.1f)]
        [DefaultValue(0f)]
        [Localizable(true)]
        [Browsable(true)]
        [ReadOnly(false)]
        [TypeConverter(typeof(FloatTypeConverter))]
        public float Speed
        {
            get { return speed; }
            // The setter stores the value unchecked; nothing here applies the bounds listed in the
            // Validation attribute, and the Torque setter below behaves the same way.
            set { speed = value; }
        }

        [RaltaLia.Settings.Translation("RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings", CategorySettingsOrder, "CategorySettings", "SettingTorqueName", "SettingTorqueDesc")]
        [RaltaLia.Settings.Validation(typeof(float), 0f, 3f, "0.00", false)]
        [Step(0.1f, 0.01f)]
        [DefaultValue(0f)]
        [Localizable(true)]
        [Browsable(true)]
        [ReadOnly(false)]
        [TypeConverter(typeof(FloatTypeConverter))]
        public float Torque
        {
            get { return torque; }
            set { torque = value; }
        }

        [RaltaLia.Settings.Translation("RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings", CategorySettingsOrder, "CategorySettings",
        "SettingStatusName", "SettingStatusDesc")]
        [DefaultValue(StartStopStatus.Off)]
        [ReadOnly(false)]
        [TypeConverter(typeof(EnumerationConverter))]
        [Localizable(true)]
        [Browsable(true)]
        public StartStopStatus OpStatus
        {
            get { return opStatus; }
            set { opStatus = value; }
        }

        /// <summary>
        /// Makes the function setting visible and calls Write with the name LoadSwitch. It then
        /// recomputes which of Speed and Torque is shown, and finally assigns LdType its own
        /// current value through the settings indexer, sending that value through the framework's
        /// assignment path once more.
        /// </summary>
        public void SelectLoad()
        {
            this["LdType"].Visible = true;
            loadSwitch = true;
                
            Write("LoadSwitch");

            UpdateVisibility();

            this["LdType"].Value = this["LdType"].Value;
        }

        /// <summary>
        /// Forwards the named setting's current value to the controller, read through the settings
        /// indexer and cast to the type each controller call takes. Refresh asks the controller to
        /// refresh, and a name matching no case sends nothing.
        /// </summary>
        public void Write(string setting)
        {
            LVModule mod = LV8540Ctrl.GetApp().Module;
            RaltaLia.AcqInterfaces.IFactory f = mod.AcqFactory;
            IEmsDaiController ems = (IEmsDaiController)f.GetMultiInstanceOf(typeof(IEmsDaiController), 0);


            switch (setting)
            {
                case "LdType":
                    ems.Set8540Function((Function)this["LdType"].Value);
                    break;
                case "OpStatus":
                    ems.Set8540StartStop((Power)this["OpStatus"].Value);
                    break;
                case "Speed":
                    ems.Set8540Speed((float)this["Speed"].Value);
                    break;
                case "Torque":
                    ems.Set8540Torque((float)this["Torque"].Value);
                    break;
                case "Refresh":
                    ems.Refresh8540();
                    break;
            }
        }

        /// <summary>
        /// Pushes all four device settings in a fixed order: function, start/stop status, speed,
        /// then torque.
        /// </summary>
        public void Write()
        {
            Write("LdType");
            Write("OpStatus");
            Write("Speed");
            Write("Torque");
        }

        /// <summary>
        /// Ignores its argument and runs SelectLoad.
        /// </summary>
        public void SetPackages(Int32 inPackages)
        {
            SelectLoad();
        }

        private int units;
        public void UnitsChanged(Int32 unitsType)
        {
            units = unitsType;
        }

        private void Start(Boolean start)
        {
        }

        /// <summary>
        /// Runs after a hooked setting changes. The new value is written to the controller first,
        /// then a function change resets to its default the setting that UpdateVisibility is about
        /// to show, and visibility is recomputed last.
        /// </summary>
        private void OnSettingsChanged(Object obj, SettingEventArgs args)
        {
            Write(args.Setting.PropertyName);

            switch (args.Setting.PropertyName)
            {
                case "LdType":
                    switch (this.LdType)
                    {
                        case Function.Brake:
                            // Speed and Torque are themselves hooked to this handler in the
                            // constructor, so a reset made through the indexer can in turn be
                            // written to the controller.
                            this["Speed"].Value = this["Speed"].DefaultValue;
                            break;
                        case Function.Speed:
                            this["Torque"].Value = this["Torque"].DefaultValue;
                            break;
                        case Function.TorqueSpeed:
                            this["Speed"].Value = this["Speed"].DefaultValue;
                            break;
                    }

                    break;
                case "OpStatus":

                    // Keeps the status setting editable after each change.
                    this["OpStatus"].ReadOnly = false;

                    break;
            }

            if (args.Setting.PropertyName == "LdType")
                UpdateVisibility();

        }

        /// <summary>
        /// Hides both Speed and Torque, then shows the one that matches the function: Speed for
        /// Brake and TorqueSpeed, and Torque for Speed. Any other function leaves both hidden.
        /// </summary>
        private void UpdateVisibility()
        {
            this["Speed"].Visible = false;
            this["Torque"].Visible = false;

            switch (this.LdType)
            {
                case Function.Brake:
                    this["Speed"].Visible = true;
                    break;
                case Function.Speed:
                    this["Torque"].Visible = true;
                    break;
                case Function.TorqueSpeed:
                    this["Speed"].Visible = true;
                    break;
            }
        }
    }
}
