/*
 * Converts strings into UnitsNet ElectricCurrent values through the TypeConverter system, and
 * turns values back into text with ToString.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using UnitsNet;

internal sealed class CurrentConverter : TypeConverter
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
		ElectricCurrent result;
		if (ElectricCurrent.TryParse(value as string, out result))
		{
			return result;
		}
		// If the text does not parse as given, a suffix from StringTable is appended and Parse is
		// called, which throws if that also fails.
		return ElectricCurrent.Parse(value as string + StringTable.Lookup(1354050256));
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
