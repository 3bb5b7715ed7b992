/*
 * Turns strings into UnitsNet Duration values for component-model binding, lowercasing the text
 * before parsing; non-string values go to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using UnitsNet;

internal sealed class DurationConverter : TypeConverter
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
		value = (value as string).ToLower();
		if (Duration.TryParse(value as string, out var result))
		{
			return result;
		}
		// If the lowercased text fails TryParse, a fixed suffix is appended and Duration.Parse,
		// which throws on failure, is tried once more.
		return Duration.Parse((value as string) + StringTable.Lookup(1354050271));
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
