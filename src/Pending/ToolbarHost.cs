// ToolbarHost as src/rw.cs holds it, while that file cannot compile (its other classes wait on the
// value boxes and the CSV copy), so that the docking theme runs. It goes when rw.cs comes in.
public abstract class ToolbarHost : WeifenLuo.WinFormsUI.Docking.ThemeBase
{
    public ToolbarHost(byte[] plugin)
    {
        // The palette is built from the plugin bytes, and the renderer below reads it through
        // ColorPalette, so the palette must be set first.
        ColorPalette = new ThemePalette(new ColorPalette(plugin));
        Skin = new SettingsHolder();
        PaintingService = new GraphicsCache();
        ImageService = new TileSetBuilder(this);
#pragma warning disable CA2000
        var tsr = new ThemedRenderer(ColorPalette);
#pragma warning restore CA2000
        tsr.UseGlassOnMenuStrip = false;
        ToolStripRenderer = tsr;
        Measures.SplitterSize = 6;
        Measures.AutoHideSplitterSize = 3;
        Measures.DockPadding = 6;
        // Auto-hidden windows start out only on a click, not on hover.
        ShowAutoHideContentOnHover = false;

        Extender.AutoHideStripFactory = new TabFactory();
        Extender.AutoHideWindowFactory = new WrapperFactory();
        Extender.DockPaneFactory = new DockContentFactory();
        Extender.DockPaneCaptionFactory = new WrapperFactory2();
        Extender.DockPaneStripFactory = new WindowFactory();
        Extender.DockPaneSplitterControlFactory = new ViewFactory();
        Extender.WindowSplitterControlFactory = new ResultWrapper();
        Extender.DockWindowFactory = new PaneFactory();
        Extender.PaneIndicatorFactory = new DockPlacer();
        Extender.PanelIndicatorFactory = new DockFactory();
        Extender.DockOutlineFactory = new OverlayStyleProvider();
        Extender.DockIndicatorFactory = new NodeResolver();
    }

    public override void CleanUp(DockArea td)
    {
        // The cached pens and brushes are released before the base class restores the dock area.
        PaintingService.CleanUp();
        base.CleanUp(td);
    }
}
