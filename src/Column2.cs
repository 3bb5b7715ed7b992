using System;
using System.Reflection;

/// <summary>
/// A field of an items table: its header, the property path read from each item, an optional
/// format string and the column alignment.
/// </summary>
internal sealed class Column2
{
    private readonly string header;
    private readonly string path;
    private readonly string format;
    private readonly Alignment2 alignment;

    public Column2(string header, string path, string format, Alignment2 alignment)
    {
        this.header = header;
        this.path = path;
        this.format = format;
        this.alignment = alignment;
    }

    public string GetHeader()
    {
        return header;
    }

    public Alignment2 GetAlignment()
    {
        return alignment;
    }

    /// <summary>
    /// The item's public property named by the path, formatted with the culture; null when the
    /// item has no such property.
    /// </summary>
    public string GetText(object item, IFormatProvider culture)
    {
        PropertyInfo property = item == null ? null : item.GetType().GetProperty(path);
        if (property == null)
        {
            return null;
        }
        object value = property.GetValue(item, null);
        return format == null ? Convert.ToString(value, culture) : string.Format(culture, format, value);
    }
}
