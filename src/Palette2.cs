using System.ComponentModel;
using System.Drawing;

/// <summary>
/// Every part starts non-null, and the font starts as the system menu font. The setters store
/// whatever they are given.
/// </summary>
[TypeConverter(typeof(PaletteConverter))]
public sealed class Palette2
{
    private GradientSettings _general = new GradientSettings();
    private SettingValue _behavior = new SettingValue();
    private ColorScheme _layout = new ColorScheme();
    private Font _font = SystemFonts.MenuFont;

    public Palette2()
    {
    }

    public GradientSettings GetGeneral() => _general;

    public void SetGeneral(GradientSettings general)
    {
        _general = general;
    }

    public SettingValue GetBehavior() => _behavior;

    public void SetBehavior(SettingValue behavior)
    {
        _behavior = behavior;
    }

    public ColorScheme GetLayout() => _layout;

    public void SetLayout(ColorScheme layout)
    {
        _layout = layout;
    }

    public Font GetFont() => _font;

    public void SetFont(Font font)
    {
        _font = font;
    }
}
