using System;
using System.ComponentModel;
using System.Globalization;
using UnitsNet;

/// <summary>
/// Ratio text for the property grid, as the current, frequency and duration converters do it; a
/// bare number is taken in percent, the unit the duty cycle is shown in.
/// </summary>
internal sealed class RatioConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        return true;
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        if (value.GetType() != typeof(string))
        {
            return base.ConvertFrom(context, culture, value);
        }
        // UnitsNet reads a bare number as a decimal fraction, so a number is taken in percent
        // before the text goes to it.
        value = (value as string).ToLower();
        double percent;
        if (double.TryParse(value as string, NumberStyles.Float, culture, out percent))
        {
            return Ratio.FromPercent(percent);
        }
        return Ratio.Parse(value as string);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string))
        {
            return value.ToString();
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
