using System.ComponentModel;
using System.Globalization;

internal sealed class FlagConverter : ExpandableObjectConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
    {
        if (destinationType == typeof(DockPanelGradient))
        {
            return true;
        }

        return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Shows DockPanelGradient in the grid as fixed StringTable text instead of the type name. Its
    /// sub-properties still expand through the base class.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
    {
        if (destinationType == typeof(string) && value is DockPanelGradient)
        {
            return StringTable.Lookup(1353982506);
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
