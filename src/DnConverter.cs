using System;
using System.ComponentModel;
using System.Globalization;
internal sealed class DnConverter : ExpandableObjectConverter
{
    /// <summary>
    /// Reports conversion to TabGradient as supported on top of the base rules.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType == typeof(TabGradient))
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        TabGradient setting = value as TabGradient;
        // A TabGradient shown as text always gets the same fixed string; anything else goes to
        // the base converter.
        if (destinationType == typeof(string))
        {
            if (setting != null)
            {
                return StringTable.Lookup(1353983767);
            }
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
