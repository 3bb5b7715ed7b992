/*
 * Holds a DockPanelGradient, a TabGradient, a ColorScheme and a Font. Each starts from a new
 * default instance, and its setter replaces it without checks. The TypeConverter attribute points
 * type conversion for design-time tools at PaletteConverter.
 */
using System.ComponentModel;
using System.Drawing;

[TypeConverter(typeof(PaletteConverter))]
public sealed class Palette2
{
    private DockPanelGradient _general = new DockPanelGradient();
    private TabGradient _behavior = new TabGradient();
    private ColorScheme _layout = new ColorScheme();
    /// <summary>
    /// Starts as the system menu font.
    /// </summary>
    private Font _font = SystemFonts.MenuFont;

    public Palette2()
    {
    }

    public DockPanelGradient GetGeneral() => _general;

    public void SetGeneral(DockPanelGradient general)
    {
        _general = general;
    }

    public TabGradient GetBehavior() => _behavior;

    public void SetBehavior(TabGradient behavior)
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
