/*
 * Defines the meter functions the LV8540 module can display, each built in three layers. An
 * LVMeterFunction subclass registers one labelled function with a MeterMode and selects it at
 * index 0. The MeterMode subclass adds a single unnamed mode holding a MeterUnits object, and that
 * MeterUnits subclass registers a Text entry and a MeterMini entry carrying the unit symbol.
 * Power, temperature and torque also have constructors taking an Int32, which switch to a second
 * unit set (hp, ˚F, lbf•in) whatever number is passed.
 */
using System;

using RaltaLia.Acq;
using RaltaLia.Windows.Forms;
using RaltaLia.LVDacEms;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.Instruments.LV8540Ctrl
{
    /// <summary>
    /// Registers the voltage function under label E at index 0 and makes it current; each function
    /// class below follows the same pattern with its own label and mode.
    /// </summary>
    public class LV8540VoltageFunction : LVMeterFunction
    {
        public LV8540VoltageFunction()
            : base()
        {
            AddFunction("E", 0, new MeterModeVoltage());
            CurrentFunctionIndex = 0;
        }
    }

    public class LV8540CurrentFunction : LVMeterFunction
    {
        public LV8540CurrentFunction()
            : base()
        {
            AddFunction("I", 0, new MeterModeCurrent());
            CurrentFunctionIndex = 0;
        }
    }

    public class LV8540PowerFunction : LVMeterFunction
    {
        public LV8540PowerFunction()
            : base()
        {
            AddFunction("P", 0, new MeterModePower());
            CurrentFunctionIndex = 0;
        }

        /// <summary>
        /// Only the presence of the argument matters. Its value is passed through MeterModePower to
        /// MeterUnitsPower, whose Int32 constructor ignores it and registers horsepower entries.
        /// </summary>
        public LV8540PowerFunction(Int32 units)
            : base()
        {
            AddFunction("P", 0, new MeterModePower(units));
            CurrentFunctionIndex = 0;
        }
    }

    public class LV8540EnergyFunction : LVMeterFunction
    {
        public LV8540EnergyFunction()
            : base()
        {
            AddFunction("W", 0, new MeterModeEnergy());
            CurrentFunctionIndex = 0;
        }
    }

    /// <summary>
    /// Uses label T, which LV8540TorqueFunction also uses.
    /// </summary>
    public class LV8540TemperatureFunction : LVMeterFunction
    {
        public LV8540TemperatureFunction()
            : base()
        {
            AddFunction("T", 0, new MeterModeTemperature());
            CurrentFunctionIndex = 0;
        }

        public LV8540TemperatureFunction(Int32 units)
            : base()
        {
            AddFunction("T", 0, new MeterModeTemperature(units));
            CurrentFunctionIndex = 0;
        }
    }

    /// <summary>
    /// Shows torque in N•m by default, or in lbf•in when built with the Int32 constructor; shares
    /// label T with the temperature function.
    /// </summary>
    public class LV8540TorqueFunction : LVMeterFunction
    {
        public LV8540TorqueFunction()
            : base()
        {
            AddFunction("T", 0, new MeterModeTorque());
            CurrentFunctionIndex = 0;
        }

        public LV8540TorqueFunction(Int32 units)
            : base()
        {
            AddFunction("T", 0, new MeterModeTorque(units));
            CurrentFunctionIndex = 0;
        }
    }

    /// <summary>
    /// Uses label N, which LV8540VanePositionFunction also uses.
    /// </summary>
    public class LV8540SpeedFunction : LVMeterFunction
    {
        public LV8540SpeedFunction()
            : base()
        {
            AddFunction("N", 0, new MeterModeSpeed());
            CurrentFunctionIndex = 0;
        }
    }

    /// <summary>
    /// Shows a percentage through MeterModeVanePos under label N, the same label as the speed
    /// function.
    /// </summary>
    public class LV8540VanePositionFunction : LVMeterFunction
    {
        public LV8540VanePositionFunction()
            : base()
        {
            AddFunction("N", 0, new MeterModeVanePos());
            CurrentFunctionIndex = 0;
        }
    }

    /// <summary>
    /// Holds a mode whose unit entries have empty strings for both device types.
    /// </summary>
    public class MeterModeNone : MeterMode
    {
        public MeterModeNone()
            : base()
        {
            // Each MeterMode subclass fills itself by calling InitMode from its own constructor,
            // after the base constructor has already run.
            InitMode();
        }

        protected override void InitMode()
        {
            AddMode("", new MeterUnitsNone(), true);
        }
    }

    public class MeterModeVoltage : MeterMode
    {
        public MeterModeVoltage()
            : base()
        {
            InitMode();
        }
        protected override void InitMode()
        {
            AddMode("", new MeterUnitsVoltage(), true);
        }
    }

    public class MeterModeCurrent : MeterMode
    {
        public MeterModeCurrent()
            : base()
        {
            InitMode();
        }
        protected override void InitMode()
        {
            AddMode("", new MeterUnitsCurrent(), true);
        }
    }

    public class MeterModePower : MeterMode
    {
        public MeterModePower()
            : base()
        {
            InitMode();
        }

        /// <summary>
        /// Calls the protected InitMode(Int32) overload rather than the override, so the horsepower
        /// unit set is added instead of watts.
        /// </summary>
        public MeterModePower(Int32 units)
            : base()
        {
            InitMode(units);
        }

        protected override void InitMode()
        {
            AddMode("", new MeterUnitsPower(), true);
        }

        /// <summary>
        /// Not an override; only the Int32 constructor reaches it.
        /// </summary>
        protected void InitMode(Int32 units)
        {
            AddMode("", new MeterUnitsPower(units), true);
        }
    }

    public class MeterModeEnergy : MeterMode
    {
        public MeterModeEnergy()
            : base()
        {
            InitMode();
        }
        protected override void InitMode()
        {
            AddMode("", new MeterUnitsEnergy(), true);
        }
    }

    public class MeterModeTemperature : MeterMode
    {
        public MeterModeTemperature()
            : base()
        {
            InitMode();
        }
        /// <summary>
        /// Works like the power mode: this overload leads to ˚F units instead of ˚C.
        /// </summary>
        public MeterModeTemperature(Int32 units)
            : base()
        {
            InitMode(units);
        }

        protected override void InitMode()
        {
            AddMode("", new MeterUnitsTemperature(), true);
        }

        protected void InitMode(Int32 units)
        {
            AddMode("", new MeterUnitsTemperature(units), true);
        }
    }

    public class MeterModeTorque : MeterMode
    {
        public MeterModeTorque()
            : base()
        {
            InitMode();
        }

        /// <summary>
        /// Leads to lbf•in units instead of N•m through the InitMode(Int32) overload.
        /// </summary>
        public MeterModeTorque(Int32 units)
            : base()
        {
            InitMode(units);
        }

        protected override void InitMode()
        {
            AddMode("", new MeterUnitsTorque(), true);
        }

        protected void InitMode(Int32 units)
        {
            AddMode("", new MeterUnitsTorque(units), true);
        }
    }

    public class MeterModeSpeed : MeterMode
    {
        public MeterModeSpeed()
            : base()
        {
            InitMode();
        }
        protected override void InitMode()
        {
            AddMode("", new MeterUnitsSpeed(), true);
        }
    }

    public class MeterModeVanePos : MeterMode
    {
        public MeterModeVanePos()
            : base()
        {
            InitMode();
        }
        protected override void InitMode()
        {
            AddMode("", new MeterUnitsVanePos(), true);
        }
    }

    /// <summary>
    /// Registers two entries with empty strings, one for each device type.
    /// </summary>
    public class MeterUnitsNone : MeterUnits
    {
        public MeterUnitsNone()
            : base()
        {
            AddUnit("", "", DeviceType.Text, true);
            AddUnit("", "", DeviceType.MeterMini, true);
        }

        public override double Convert(double val, int unitFrom, int unitTo)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    /// <summary>
    /// The Text entry carries only the symbol, while the MeterMini entry also carries a numeric
    /// string, here 200.0. Every units class below uses this same two-entry layout.
    /// </summary>
    public class MeterUnitsVoltage : MeterUnits
    {
        public MeterUnitsVoltage()
            : base()
        {
            AddUnit("", "V", DeviceType.Text, true);
            AddUnit("200.0", "V", DeviceType.MeterMini, true);
        }

        public override double Convert(double val, int unitFrom, int unitTo)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    public class MeterUnitsCurrent : MeterUnits
    {
        public MeterUnitsCurrent()
            : base()
        {
            AddUnit("", "A", DeviceType.Text, true);
            AddUnit("5.0", "A", DeviceType.MeterMini, true);
        }

        public override double Convert(double val, int unitFrom, int unitTo)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    public class MeterUnitsPower : MeterUnits
    {
        public MeterUnitsPower()
            : base()
        {
            AddUnit("", "W", DeviceType.Text, true);
            AddUnit("1000.0", "W", DeviceType.MeterMini, true);
        }

        /// <summary>
        /// The units value is never read; this overload always registers hp, with 2 as the
        /// MeterMini string.
        /// </summary>
        public MeterUnitsPower(Int32 units)
            : base()
        {
            AddUnit("", "hp", DeviceType.Text, true);
            AddUnit("2", "hp", DeviceType.MeterMini, true);
        }

        public override double Convert(double val, int unitFrom, int unitTo)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    public class MeterUnitsEnergy : MeterUnits
    {
        public MeterUnitsEnergy()
            : base()
        {
            AddUnit("", "W•h", DeviceType.Text, true);
            AddUnit("1000.0", "W•h", DeviceType.MeterMini, true);
        }

        public override double Convert(double val, int unitFrom, int unitTo)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    public class MeterUnitsTemperature : MeterUnits
    {
        public MeterUnitsTemperature()
            : base()
        {
            AddUnit("", "˚C", DeviceType.Text, true);
            AddUnit("100.0", "˚C", DeviceType.MeterMini, true);
        }

        /// <summary>
        /// Ignores the argument and registers ˚F entries instead of ˚C.
        /// </summary>
        public MeterUnitsTemperature(Int32 units)
            : base()
        {
            AddUnit("", "˚F", DeviceType.Text, true);
            AddUnit("200.0", "˚F", DeviceType.MeterMini, true);
        }

        public override double Convert(double val, int unitFrom, int unitTo)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    public class MeterUnitsTorque : MeterUnits
    {
        public MeterUnitsTorque()
            : base()
        {
            AddUnit("", "N•m", DeviceType.Text, true);
            AddUnit("5.00", "N•m", DeviceType.MeterMini, true);
        }

        /// <summary>
        /// Ignores the argument and registers lbf•in entries instead of N•m.
        /// </summary>
        public MeterUnitsTorque(Int32 units)
            : base()
        {
            AddUnit("", "lbf•in", DeviceType.Text, true);
            AddUnit("30", "lbf•in", DeviceType.MeterMini, true);
        }

        public override double Convert(double val, int unitFrom, int unitTo)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    public class MeterUnitsSpeed : MeterUnits
    {
        public MeterUnitsSpeed()
            : base()
        {
            AddUnit("", "r/min", DeviceType.Text, true);
            AddUnit("5000", "r/min", DeviceType.MeterMini, true);
        }

        public override double Convert(double val, int unitFrom, int unitTo)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }


    /// <summary>
    /// Leaves the numeric string empty in both entries, unlike the other measured units.
    /// </summary>
    public class MeterUnitsVanePos : MeterUnits
    {
        public MeterUnitsVanePos()
            : base()
        {
            AddUnit("", "%", DeviceType.Text, true);
            AddUnit("", "%", DeviceType.MeterMini, true);
        }

        public override double Convert(double val, int unitFrom, int unitTo)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    } 
}
