/*
 * Holds layout, theme and font settings behind get/set method pairs; each instance starts with new
 * layout and theme objects and the system menu font.
 */
using System.ComponentModel;
using System.Drawing;

[TypeConverter(typeof(ExpandableValueConverter))]
public sealed class DisplaySettings
{
    private ComponentSettings layout = new ComponentSettings();

    private ThemeOptions theme = new ThemeOptions();

    private Font font = SystemFonts.MenuFont;

    public ComponentSettings GetLayout()
    {
        return layout;
    }

    /// <summary>
    /// Stores the value as given, with no null check, like the other two setters.
    /// </summary>
    public void SetLayout(ComponentSettings value)
    {
        layout = value;
    }

    public ThemeOptions GetTheme()
    {
        return theme;
    }

    public void SetTheme(ThemeOptions value)
    {
        theme = value;
    }

    public Font GetFont()
    {
        return font;
    }

    public void SetFont(Font value)
    {
        font = value;
    }
}
