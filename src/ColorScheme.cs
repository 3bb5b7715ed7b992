/*
 * Holds a background and foreground Color pair and uses DnConverter, through the attribute, as its
 * type converter.
 */
using System.ComponentModel;
using System.Drawing;

[TypeConverter(typeof(DnConverter))]
public sealed class ColorScheme
{
    private Color backColor = SystemColors.Control;
    /// <summary>
    /// Both colors start at the same system color until a setter is called.
    /// </summary>
    private Color foreColor = SystemColors.Control;

    public ColorScheme()
    {
    }

    public Color GetBackColor()
    {
        return backColor;
    }

    public void SetBackColor(Color value)
    {
        backColor = value;
    }

    public Color GetForeColor()
    {
        return foreColor;
    }

    public void SetForeColor(Color value)
    {
        foreColor = value;
    }
}
