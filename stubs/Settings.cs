// Stand-in for the maker's settings library (RaltaLia.Settings, RaltaLia.Windows.GuiComponents.Forms):
// a Setting exposes each public property through a SettingModifier (value, limits, visibility,
// translated names, change events) and shows itself in a PropertyGrid through its modifiers.
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace RaltaLia.Settings
{
    public delegate void SettingsHandler(object sender, SettingEventArgs args);

    public class SettingEventArgs : EventArgs
    {
        public SettingEventArgs(SettingModifier setting)
        {
            Setting = setting;
        }

        public SettingModifier Setting { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class TranslationAttribute : Attribute
    {
        public TranslationAttribute(string resources, int categoryOrder, string categoryKey, string nameKey, string descriptionKey)
        {
            Resources = resources;
            CategoryKey = categoryKey;
            NameKey = nameKey;
            DescriptionKey = descriptionKey;
        }

        public string Resources { get; }
        public string CategoryKey { get; }
        public string NameKey { get; }
        public string DescriptionKey { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ValidationAttribute : Attribute
    {
        public ValidationAttribute(Type type, object min, object max, string format, bool circular)
        {
            Min = min;
            Max = max;
        }

        public object Min { get; }
        public object Max { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class StepAttribute : Attribute
    {
        public StepAttribute(float step, float fineStep)
        {
            Step = step;
            FineStep = fineStep;
        }

        public float Step { get; }
        public float FineStep { get; }
    }

    /// <summary>A converter that steps a setting with the mouse wheel.</summary>
    public interface IStepConverter
    {
        void MouseWheel(int value, int x, int y, bool isCtrlPressed, SettingModifier setting);
    }

    /// <summary>One property of a Setting, read and written by reflection.</summary>
    public class SettingModifier
    {
        private readonly Setting owner;
        private readonly PropertyInfo property;
        private bool visible = true;
        private bool readOnly;
        private ResourceManager resources;

        internal SettingModifier(Setting owner, PropertyInfo property)
        {
            this.owner = owner;
            this.property = property;
            Name = property.Name;
            DefaultValue = property.GetCustomAttribute<DefaultValueAttribute>()?.Value;
            ValidationAttribute validation = property.GetCustomAttribute<ValidationAttribute>();
            if (validation != null)
            {
                Bottom = validation.Min;
                Up = validation.Max;
            }
            StepAttribute step = property.GetCustomAttribute<StepAttribute>();
            Step = step == null ? 1f : step.Step;
            FineStep = step == null ? 1f : step.FineStep;
            readOnly = property.GetCustomAttribute<ReadOnlyAttribute>()?.IsReadOnly ?? false;
            Browsable = property.GetCustomAttribute<BrowsableAttribute>()?.Browsable ?? true;
            TranslationAttribute translation = property.GetCustomAttribute<TranslationAttribute>();
            if (translation != null)
            {
                resources = new ResourceManager(translation.Resources, owner.GetType().Assembly);
                CategoryKey = translation.CategoryKey;
                NameKey = translation.NameKey;
                DescriptionKey = translation.DescriptionKey;
            }
            TypeConverterAttribute converter = property.GetCustomAttribute<TypeConverterAttribute>();
            if (converter != null)
            {
                TypeConverter = Type.GetType(converter.ConverterTypeName);
                Converter = TypeConverter.GetConstructor(new[] { typeof(Type) }) != null
                    ? (TypeConverter)Activator.CreateInstance(TypeConverter, property.PropertyType)
                    : (TypeConverter)Activator.CreateInstance(TypeConverter);
            }
        }

        public event SettingsHandler SettingsChanged;

        public string Name { get; }
        public string PropertyName { get { return Name; } }
        public Type PropertyType { get { return property.PropertyType; } }
        public object DefaultValue { get; set; }
        public object Up { get; set; }
        public object Bottom { get; set; }
        public object AllowedEnumValues { get; set; }
        public Type TypeConverter { get; }
        public TypeConverter Converter { get; }
        public string NameKey { get; set; }
        public string DescriptionKey { get; set; }
        internal string CategoryKey { get; }
        internal bool Browsable { get; }
        internal float Step { get; }
        internal float FineStep { get; }
        internal string DisplayName { get; private set; }
        internal string Description { get; private set; }
        internal string Category { get; private set; }

        /// <summary>Setting it checks Bottom..Up and raises SettingsChanged, even for the same value.</summary>
        public object Value
        {
            get { return property.GetValue(owner, null); }
            set
            {
                if (value is IComparable && Bottom != null && Up != null)
                {
                    double v = Convert.ToDouble(value);
                    if (v < Convert.ToDouble(Bottom) || v > Convert.ToDouble(Up))
                        throw new ArgumentOutOfRangeException(Name, value, "The value must lie between " + Bottom + " and " + Up + ".");
                }
                property.SetValue(owner, value, null);
                SettingsChanged?.Invoke(owner, new SettingEventArgs(this));
                owner.Notify();
            }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; owner.Notify(); }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; owner.Notify(); }
        }

        internal void Translate()
        {
            DisplayName = Text(NameKey) ?? Name;
            Description = Text(DescriptionKey) ?? "";
            Category = Text(CategoryKey) ?? "";
        }

        private string Text(string key)
        {
            return resources == null || key == null ? null : resources.GetString(key, CultureInfo.CurrentUICulture);
        }
    }

    /// <summary>A set of settings: every public property of the derived class.</summary>
    public class Setting : ICustomTypeDescriptor
    {
        private readonly Hashtable modifiers = new Hashtable();
        private readonly ArrayList order = new ArrayList();

        public Setting()
        {
            foreach (PropertyInfo p in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.GetIndexParameters().Length > 0 || !p.CanWrite)
                    continue;
                SettingModifier m = new SettingModifier(this, p);
                modifiers[p.Name] = m;
                order.Add(m);
            }
            Translate();
        }

        /// <summary>Raised when a setting's value, visibility or read-only state changes.</summary>
        public event EventHandler RefreshNotification;

        public SettingModifier this[string name]
        {
            get { return (SettingModifier)modifiers[name]; }
        }

        public static string GetText(Assembly assembly, string resources, string key)
        {
            return new ResourceManager(resources, assembly).GetString(key, CultureInfo.CurrentUICulture);
        }

        /// <summary>Reads the names again in the current UI culture.</summary>
        public void Translate()
        {
            foreach (SettingModifier m in order)
                m.Translate();
            Notify();
        }

        internal void Notify()
        {
            RefreshNotification?.Invoke(this, EventArgs.Empty);
        }

        #region ICustomTypeDescriptor

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            ArrayList list = new ArrayList();
            foreach (SettingModifier m in order)
                if (m.Browsable && m.Visible)
                    list.Add(new ModifierDescriptor(m));
            return new PropertyDescriptorCollection((PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)));
        }

        public PropertyDescriptorCollection GetProperties() { return GetProperties(null); }
        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return null; }
        public PropertyDescriptor GetDefaultProperty() { return null; }
        public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return EventDescriptorCollection.Empty; }
        public EventDescriptorCollection GetEvents() { return EventDescriptorCollection.Empty; }
        public object GetPropertyOwner(PropertyDescriptor pd) { return this; }

        #endregion

        /// <summary>Shows a modifier in the grid, edits going through it.</summary>
        internal class ModifierDescriptor : PropertyDescriptor
        {
            public ModifierDescriptor(SettingModifier modifier) : base(modifier.Name, null)
            {
                Modifier = modifier;
            }

            public SettingModifier Modifier { get; }
            public override string DisplayName { get { return Modifier.DisplayName; } }
            public override string Description { get { return Modifier.Description; } }
            public override string Category { get { return Modifier.Category; } }
            public override bool IsReadOnly { get { return Modifier.ReadOnly; } }
            public override Type ComponentType { get { return typeof(Setting); } }
            public override Type PropertyType { get { return Modifier.PropertyType; } }
            public override TypeConverter Converter { get { return Modifier.Converter ?? base.Converter; } }
            public override bool CanResetValue(object component) { return false; }
            public override object GetValue(object component) { return Modifier.Value; }
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { Modifier.Value = value; }
            public override bool ShouldSerializeValue(object component) { return false; }
        }
    }
}

namespace RaltaLia.Windows.GuiComponents.Forms
{
    using RaltaLia.Settings;

    /// <summary>Offers a setting's AllowedEnumValues when they are set.</summary>
    public class EnumerationConverter : EnumConverter
    {
        public EnumerationConverter(Type type) : base(type)
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            Setting.ModifierDescriptor d = context?.PropertyDescriptor as Setting.ModifierDescriptor;
            if (d != null && d.Modifier.AllowedEnumValues is ICollection)
                return new StandardValuesCollection((ICollection)d.Modifier.AllowedEnumValues);
            return new StandardValuesCollection(Enum.GetValues(EnumType).Cast<object>().Distinct().ToArray());
        }

        /// <summary>A value that has several names shows the first one declared.</summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
                return Enum.GetNames(EnumType).FirstOrDefault(n => Enum.Parse(EnumType, n).Equals(value)) ?? value.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>Parses and formats floats; the mouse wheel steps them within Bottom..Up.</summary>
    public class FloatTypeConverter : SingleConverter, IStepConverter
    {
        public void MouseWheel(int value, int x, int y, bool isCtrlPressed, SettingModifier setting)
        {
            float v = (float)setting.Value + value * (isCtrlPressed ? setting.FineStep : setting.Step);
            if (setting.Bottom != null)
                v = Math.Max(v, (float)setting.Bottom);
            if (setting.Up != null)
                v = Math.Min(v, (float)setting.Up);
            setting.Value = (float)Math.Round(v, 4);
        }
    }
}
