using System;
using System.ComponentModel;
using UnitsNet;

internal sealed class FrequencyConverter : TypeConverter
{
    public override System.Boolean CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
    {
        return true;
    }

    public override System.Object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, System.Object value)
    {
        // Value must not be null. Non-string values go to the base converter.
        if (value.GetType() != typeof(String)) return base.ConvertFrom(context, culture, value);
        if (UnitsNet.Frequency.TryParse((string)value, out var frequency)) return frequency;
        // When the text has no parsable unit, the default unit is appended. Parse throws if this
        // attempt also fails.
        return UnitsNet.Frequency.Parse((value as string) + StringTable.Lookup(1354050248));
    }

    public override System.Object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, System.Object value, System.Type destinationType)
    {
        // The culture is ignored and the value's own ToString is used.
        if (destinationType == typeof(string)) return value.ToString();
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
