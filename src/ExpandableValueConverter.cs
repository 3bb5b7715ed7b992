/*
 * Type converter for DisplaySettings that shows every DisplaySettings value as one fixed looked-up
 * string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

internal sealed class ExpandableValueConverter : ExpandableObjectConverter
{
	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
	{
		if (destinationType == typeof(DisplaySettings))
		{
			return true;
		}
		return base.CanConvertTo(context, destinationType);
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
	{
		// Other values or target types fall through to ExpandableObjectConverter.
		if (destinationType == typeof(string) && value is DisplaySettings)
		{
			return StringTable.Lookup(1353983819);
		}
		return base.ConvertTo(context, culture, value, destinationType);
	}
}
