/// <summary>
/// Type converter that reports it can convert to Palette2, and turns a Palette2 into a fixed string
/// from the string table. Every other type pair is left to ExpandableObjectConverter.
/// </summary>
internal sealed class PaletteConverter : System.ComponentModel.ExpandableObjectConverter {
    public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType) {
        if (destinationType != typeof(Palette2)) {
            return base.CanConvertTo(context, destinationType);
        }
        return true;
    }
    public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType) {
        if (destinationType == typeof(string) && value is Palette2) {
            return StringTable.Lookup(1353988361);
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
