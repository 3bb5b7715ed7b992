/*
 * Builds the docking UI's images once, in the constructor, from the colour palette of the theme
 * passed in, and hands them out through getter-only properties. Bitmaps from ImageResources2 are
 * used in one of three ways: stored as they are, layered with solid colour swatches into five
 * dock-indicator composites, or recoloured with TintWithBorder using one palette entry per visual
 * state. Most results go through internal SetTile methods, so code in the same assembly can
 * replace an image later. Nine image fields are readonly and fixed at construction. Palette
 * changes after construction do not reach the stored images.
 */
using System.Drawing; // We need this for Bitmaps and Colors

/// <summary>
/// Implements IImageService only by returning stored fields. No property draws or computes anything
/// on demand, so reading a property is cheap and gives the same object each time until a setter
/// replaces it.
/// </summary>
internal sealed class TileSetBuilder : IImageService
{
    /// <summary>
    /// Fields are numbered in the order of the properties that expose them below, not by what they
    /// hold. For example, tileBitmap05 backs DockPane_Close, and tileImage06 backs TabActive_Close.
    /// </summary>
    private Bitmap tileBitmap01;
    private Bitmap tileBitmap02;
    private Bitmap tileBitmap03;
    private Bitmap tileBitmap04;
    private Image tileImage01;
    private Image tileImage02;
    private Image tileImage03;
    private Image tileImage04;
    private Image tileImage05;
    private Bitmap tileBitmap05;
    private Bitmap tileBitmap06;
    private Bitmap tileBitmap07;
    private Bitmap tileBitmap08;
    private Bitmap tileBitmap09;
    private Bitmap tileBitmap10;
    /// <summary>
    /// Readonly and with no setter: these three active-caption glyphs are assigned once in the
    /// constructor and can never be replaced afterwards.
    /// </summary>
    private readonly Bitmap tileBitmap11;
    private readonly Bitmap tileBitmap12;
    private readonly Bitmap tileBitmap13;
    private Bitmap tileBitmap14;
    private Bitmap tileBitmap15;
    private Bitmap tileBitmap16;
    private Bitmap tileBitmap17;
    private Bitmap tileBitmap18;
    private Bitmap tileBitmap19;
    private Bitmap tileBitmap20;
    private Bitmap tileBitmap21;
    private Bitmap tileBitmap22;
    private Bitmap tileBitmap23;
    private Bitmap tileBitmap24;
    private Bitmap tileBitmap25;
    /// <summary>
    /// Readonly, like tileBitmap11 to 13: the active-hovered caption glyphs are fixed at
    /// construction.
    /// </summary>
    private readonly Bitmap tileBitmap26;
    private readonly Bitmap tileBitmap27;
    private readonly Bitmap tileBitmap28;
    private Image tileImage06;
    private Image tileImage07;
    private Image tileImage08;
    private Image tileImage09;
    private Image tileImage10;
    private Image tileImage11;
    /// <summary>
    /// Readonly: the three pressed-tab close glyphs have no setters and keep the images built in
    /// the constructor.
    /// </summary>
    private readonly Image tileImage12;
    private readonly Image tileImage13;
    private readonly Image tileImage14;
    /// <summary>
    /// Kept for the object's lifetime but read only by the constructor. Later changes to the
    /// palette object are not reflected in any stored image.
    /// </summary>
    private readonly DockPanelColorPalette theme;

    /// <summary>
    /// Reading component.ColorPalette is the first step, so a null component throws a
    /// NullReferenceException before any image is built. The five composites are disposed when
    /// their using block ends, so every image derived from them must be produced inside that block.
    /// </summary>
    public TileSetBuilder(WeifenLuo.WinFormsUI.Docking.ThemeBase component)
    {
        theme = component.ColorPalette;
        // The two hotspot bitmaps come straight from resources with no palette colour applied, so
        // they look the same under every theme.
        SetTileBitmap03(ImageResources2.Bitmap01());
        SetTileBitmap04(ImageResources2.Bitmap02());
        // The seven dock target colours are read before any drawing, so every composite in one build
        // uses the same values.
        Color baseColor = theme.DockTarget.GlyphBackground;
        Color outerColor = theme.DockTarget.Border;
        Color overlayColor = theme.DockTarget.ButtonBorder;
        Color innerColor = theme.DockTarget.Background;
        Color borderColor = theme.DockTarget.ButtonBackground;
        Color frameColor = theme.DockTarget.GlyphBorder;
        Color tintColor = theme.DockTarget.GlyphArrow;
        // ToArgb compares the packed 32-bit values. Two colours with equal channels therefore
        // count as the same even if one is a named colour, which Color's own equality would treat
        // as different. When they match, tintSwatch below is null instead of a third swatch, and
        // that null is what ComposeBitmaps receives.
        bool hasTint = tintColor.ToArgb() != borderColor.ToArgb();

        // Every swatch and composite in this chain is disposed when the block exits; only the
        // images returned from it are kept. The single-colour swatches are created with 32, and
        // the two-colour center swatch with 40.
        using (Bitmap baseSwatch = BitmapRenderer.CreateSolidSwatch(baseColor, 32, component.PaintingService))
        using (Bitmap frameSwatch = BitmapRenderer.CreateSolidSwatch(frameColor, 32, component.PaintingService))
        using (Bitmap tintSwatch = hasTint ? BitmapRenderer.CreateSolidSwatch(tintColor, 32, component.PaintingService) : null)
        using (Bitmap centerSwatch = BitmapRenderer.CreateSwatch(innerColor, outerColor, 40, component.PaintingService))
        using (Bitmap firstComposite = BitmapRenderer.ComposeBitmaps(ImageResources2.Bitmap03(), baseSwatch, ImageResources2.Bitmap21(), frameSwatch, ImageResources2.Bitmap12(), borderColor, component.PaintingService, ImageResources2.Bitmap07(), tintSwatch, new Color?(overlayColor)))
        using (Bitmap secondComposite = BitmapRenderer.ComposeBitmaps(null, null, ImageResources2.Bitmap22(), frameSwatch, ImageResources2.Bitmap12(), borderColor, component.PaintingService, ImageResources2.Bitmap08(), tintSwatch, new Color?(overlayColor)))
        using (Bitmap thirdComposite = BitmapRenderer.ComposeBitmaps(ImageResources2.Bitmap04(), baseSwatch, ImageResources2.Bitmap23(), frameSwatch, ImageResources2.Bitmap12(), borderColor, component.PaintingService, ImageResources2.Bitmap09(), tintSwatch, new Color?(overlayColor)))
        using (Bitmap fourthComposite = BitmapRenderer.ComposeBitmaps(ImageResources2.Bitmap05(), baseSwatch, ImageResources2.Bitmap24(), frameSwatch, ImageResources2.Bitmap12(), borderColor, component.PaintingService, ImageResources2.Bitmap10(), tintSwatch, new Color?(overlayColor)))
        using (Bitmap fifthComposite = BitmapRenderer.ComposeBitmaps(ImageResources2.Bitmap06(), baseSwatch, ImageResources2.Bitmap25(), frameSwatch, ImageResources2.Bitmap12(), borderColor, component.PaintingService, ImageResources2.Bitmap11(), tintSwatch, new Color?(overlayColor)))
        {
            // Each panel image places one composite over the shared center swatch. The composites
            // are built in the order Bottom, Fill, Left, Right, Top, matching the order in which
            // they are used here. The second one passes null for the first image and its swatch,
            // so Fill is built without that base layer pair.
            SetTileImage01(BitmapRenderer.CenterImage(firstComposite, centerSwatch));
            SetTileImage02(BitmapRenderer.CenterImage(secondComposite, centerSwatch));
            SetTileImage03(BitmapRenderer.CenterImage(thirdComposite, centerSwatch));
            SetTileImage04(BitmapRenderer.CenterImage(fourthComposite, centerSwatch));
            SetTileImage05(BitmapRenderer.CenterImage(fifthComposite, centerSwatch));
            // The outline uses Bitmap13 with the inner and outer dock target colours, the same
            // pair as the center swatch. It is disposed right after the two diamond images are
            // built from it.
            using (Bitmap outline = BitmapRenderer.DrawFrameOutline(ImageResources2.Bitmap13(), innerColor, outerColor, component.PaintingService))
            {
                // ComposeCross takes the outline plus the five composites in the same order used
                // for the panel images above.
                SetTileBitmap01(BitmapRenderer.ComposeCross(outline, firstComposite, secondComposite, thirdComposite, fourthComposite, fifthComposite));
                SetTileBitmap02(BitmapRenderer.ComposeCross(outline, firstComposite, secondComposite, thirdComposite, fourthComposite, fifthComposite));
            }
        }

        // Glyphs on tab palettes pass no third colour, while those on hovered-button palettes below
        // pass their Border as the third colour.
        SetTileImage07(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.TabSelectedActive.Button, theme.TabSelectedActive.Background, default(Color?)));
        SetTileImage08(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.TabUnselectedHovered.Button, theme.TabUnselectedHovered.Background, default(Color?)));
        SetTileImage11(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.TabSelectedInactive.Button, theme.TabSelectedInactive.Background, default(Color?)));
        // Bitmap14 is the single tab close glyph, recoloured here nine times, once per tab state.
        // The first three use the tab palette's Button colour over its Background; these use the
        // button palette's Glyph colour over its Background, plus its Border.
        SetTileImage06(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.TabButtonSelectedActiveHovered.Glyph, theme.TabButtonSelectedActiveHovered.Background, new Color?(theme.TabButtonSelectedActiveHovered.Border)));
        SetTileImage09(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.TabButtonUnselectedTabHoveredButtonHovered.Glyph, theme.TabButtonUnselectedTabHoveredButtonHovered.Background, new Color?(theme.TabButtonUnselectedTabHoveredButtonHovered.Border)));
        SetTileImage10(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.TabButtonSelectedInactiveHovered.Glyph, theme.TabButtonSelectedInactiveHovered.Background, new Color?(theme.TabButtonSelectedInactiveHovered.Border)));
        // The pressed-state glyphs are assigned directly because their readonly fields have no
        // setters.
        tileImage12 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.TabButtonSelectedActivePressed.Glyph, theme.TabButtonSelectedActivePressed.Background, new Color?(theme.TabButtonSelectedActivePressed.Border));
        tileImage13 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.TabButtonSelectedInactivePressed.Glyph, theme.TabButtonSelectedInactivePressed.Background, new Color?(theme.TabButtonSelectedInactivePressed.Border));
        tileImage14 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.TabButtonUnselectedTabHoveredButtonPressed.Glyph, theme.TabButtonUnselectedTabHoveredButtonPressed.Background, new Color?(theme.TabButtonUnselectedTabHoveredButtonPressed.Border));

        // The overflow list glyphs come in pairs, from Bitmap15 and Bitmap16, for the default,
        // hovered and pressed states. The default pair takes its background from MainWindowActive
        // instead of OverflowButtonDefault and passes no border.
        SetTileBitmap06(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap15(), theme.OverflowButtonDefault.Glyph, theme.MainWindowActive.Background, default(Color?)));
        SetTileBitmap10(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap16(), theme.OverflowButtonDefault.Glyph, theme.MainWindowActive.Background, default(Color?)));
        SetTileBitmap15(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap15(), theme.OverflowButtonHovered.Glyph, theme.OverflowButtonHovered.Background, new Color?(theme.OverflowButtonHovered.Border)));
        SetTileBitmap19(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap16(), theme.OverflowButtonHovered.Glyph, theme.OverflowButtonHovered.Background, new Color?(theme.OverflowButtonHovered.Border)));
        SetTileBitmap21(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap15(), theme.OverflowButtonPressed.Glyph, theme.OverflowButtonPressed.Background, new Color?(theme.OverflowButtonPressed.Border)));
        SetTileBitmap25(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap16(), theme.OverflowButtonPressed.Glyph, theme.OverflowButtonPressed.Background, new Color?(theme.OverflowButtonPressed.Border)));
        // Bitmap18, 19 and 20 form one set per caption or caption-button palette. Bitmap17 is added
        // for the active caption and the active-hovered and pressed buttons, but not for the
        // inactive caption.
        SetTileBitmap05(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap18(), theme.ToolWindowCaptionInactive.Button, theme.ToolWindowCaptionInactive.Background, default(Color?)));
        SetTileBitmap07(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap19(), theme.ToolWindowCaptionInactive.Button, theme.ToolWindowCaptionInactive.Background, default(Color?)));
        SetTileBitmap09(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap20(), theme.ToolWindowCaptionInactive.Button, theme.ToolWindowCaptionInactive.Background, default(Color?)));
        // The active-caption glyphs from Bitmap18, 19 and 20 go straight into readonly fields.
        // Only the Bitmap17 glyph that follows them is stored through a setter.
        tileBitmap11 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap18(), theme.ToolWindowCaptionActive.Button, theme.ToolWindowCaptionActive.Background, default(Color?));
        tileBitmap12 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap19(), theme.ToolWindowCaptionActive.Button, theme.ToolWindowCaptionActive.Background, default(Color?));
        tileBitmap13 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap20(), theme.ToolWindowCaptionActive.Button, theme.ToolWindowCaptionActive.Background, default(Color?));
        SetTileBitmap08(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap17(), theme.ToolWindowCaptionActive.Button, theme.ToolWindowCaptionActive.Background, default(Color?)));
        // Hovered buttons on an inactive caption use the hovered palette's Glyph, Background and
        // Border on Bitmap18, 19 and 20. No Bitmap17 variant is made for this state.
        SetTileBitmap14(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap18(), theme.ToolWindowCaptionButtonInactiveHovered.Glyph, theme.ToolWindowCaptionButtonInactiveHovered.Background, new Color?(theme.ToolWindowCaptionButtonInactiveHovered.Border)));
        SetTileBitmap16(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap19(), theme.ToolWindowCaptionButtonInactiveHovered.Glyph, theme.ToolWindowCaptionButtonInactiveHovered.Background, new Color?(theme.ToolWindowCaptionButtonInactiveHovered.Border)));
        SetTileBitmap18(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap20(), theme.ToolWindowCaptionButtonInactiveHovered.Glyph, theme.ToolWindowCaptionButtonInactiveHovered.Background, new Color?(theme.ToolWindowCaptionButtonInactiveHovered.Border)));
        // Active-hovered buttons: the three shared glyphs go into readonly fields, and the
        // Bitmap17 variant after them is stored through SetTileBitmap17.
        tileBitmap26 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap18(), theme.ToolWindowCaptionButtonActiveHovered.Glyph, theme.ToolWindowCaptionButtonActiveHovered.Background, new Color?(theme.ToolWindowCaptionButtonActiveHovered.Border));
        tileBitmap27 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap19(), theme.ToolWindowCaptionButtonActiveHovered.Glyph, theme.ToolWindowCaptionButtonActiveHovered.Background, new Color?(theme.ToolWindowCaptionButtonActiveHovered.Border));
        tileBitmap28 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap20(), theme.ToolWindowCaptionButtonActiveHovered.Glyph, theme.ToolWindowCaptionButtonActiveHovered.Background, new Color?(theme.ToolWindowCaptionButtonActiveHovered.Border));
        SetTileBitmap17(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap17(), theme.ToolWindowCaptionButtonActiveHovered.Glyph, theme.ToolWindowCaptionButtonActiveHovered.Background, new Color?(theme.ToolWindowCaptionButtonActiveHovered.Border)));
        // The pressed state builds all four glyphs, including Bitmap17, which becomes
        // DockPanePress_AutoHide.
        SetTileBitmap20(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap18(), theme.ToolWindowCaptionButtonPressed.Glyph, theme.ToolWindowCaptionButtonPressed.Background, new Color?(theme.ToolWindowCaptionButtonPressed.Border)));
        SetTileBitmap22(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap19(), theme.ToolWindowCaptionButtonPressed.Glyph, theme.ToolWindowCaptionButtonPressed.Background, new Color?(theme.ToolWindowCaptionButtonPressed.Border)));
        SetTileBitmap24(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap20(), theme.ToolWindowCaptionButtonPressed.Glyph, theme.ToolWindowCaptionButtonPressed.Background, new Color?(theme.ToolWindowCaptionButtonPressed.Border)));
        SetTileBitmap23(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap17(), theme.ToolWindowCaptionButtonPressed.Glyph, theme.ToolWindowCaptionButtonPressed.Background, new Color?(theme.ToolWindowCaptionButtonPressed.Border)));
    }

    /// <summary>
    /// Each getter returns the stored reference, not a copy, so every caller shares one Bitmap.
    /// Disposing it through any caller affects all others and every later read.
    /// </summary>
    public Bitmap Dockindicator_PaneDiamond { get { return tileBitmap01; } }

    /// <summary>
    /// Overwrites the reference only. The previous bitmap is neither disposed nor returned, and
    /// null is accepted, after which the property returns null.
    /// </summary>
    internal void SetTileBitmap01(Bitmap bitmap) { tileBitmap01 = bitmap; }

    public Bitmap Dockindicator_PaneDiamond_Fill { get { return tileBitmap02; } }

    internal void SetTileBitmap02(Bitmap bitmap) { tileBitmap02 = bitmap; }

    public Bitmap Dockindicator_PaneDiamond_Hotspot { get { return tileBitmap03; } }

    internal void SetTileBitmap03(Bitmap bitmap) { tileBitmap03 = bitmap; }

    /// <summary>
    /// Like Dockindicator_PaneDiamond_Hotspot, this is the untinted resource bitmap stored before
    /// any palette colour is read.
    /// </summary>
    public Bitmap DockIndicator_PaneDiamond_HotspotIndex { get { return tileBitmap04; } }

    internal void SetTileBitmap04(Bitmap bitmap) { tileBitmap04 = bitmap; }

    /// <summary>
    /// The five DockIndicator_Panel images are typed as Image, not Bitmap, because they hold what
    /// CenterImage returns.
    /// </summary>
    public Image DockIndicator_PanelBottom { get { return tileImage01; } }

    internal void SetTileImage01(Image image) { tileImage01 = image; }

    public Image DockIndicator_PanelFill { get { return tileImage02; } }

    internal void SetTileImage02(Image image) { tileImage02 = image; }

    public Image DockIndicator_PanelLeft { get { return tileImage03; } }

    internal void SetTileImage03(Image image) { tileImage03 = image; }

    public Image DockIndicator_PanelRight { get { return tileImage04; } }

    internal void SetTileImage04(Image image) { tileImage04 = image; }

    public Image DockIndicator_PanelTop { get { return tileImage05; } }

    internal void SetTileImage05(Image image) { tileImage05 = image; }

    /// <summary>
    /// DockPane_Close, _Dock and _Option hold the glyphs tinted with the inactive-caption palette.
    /// The DockPaneActive versions further down use the active-caption palette.
    /// </summary>
    public Bitmap DockPane_Close { get { return tileBitmap05; } }

    internal void SetTileBitmap05(Bitmap bitmap) { tileBitmap05 = bitmap; }

    /// <summary>
    /// DockPane_List and DockPane_OptionOverflow hold the default-state overflow pair, drawn over
    /// the main window's active background.
    /// </summary>
    public Bitmap DockPane_List { get { return tileBitmap06; } }

    internal void SetTileBitmap06(Bitmap bitmap) { tileBitmap06 = bitmap; }

    public Bitmap DockPane_Dock { get { return tileBitmap07; } }

    internal void SetTileBitmap07(Bitmap bitmap) { tileBitmap07 = bitmap; }

    /// <summary>
    /// DockPaneActive_AutoHide is the only active-caption glyph with a setter; the Close, Dock and
    /// Option versions are readonly.
    /// </summary>
    public Bitmap DockPaneActive_AutoHide { get { return tileBitmap08; } }

    internal void SetTileBitmap08(Bitmap bitmap) { tileBitmap08 = bitmap; }

    public Bitmap DockPane_Option { get { return tileBitmap09; } }

    internal void SetTileBitmap09(Bitmap bitmap) { tileBitmap09 = bitmap; }

    public Bitmap DockPane_OptionOverflow { get { return tileBitmap10; } }

    internal void SetTileBitmap10(Bitmap bitmap) { tileBitmap10 = bitmap; }

    /// <summary>
    /// DockPaneActive_Close, _Dock and _Option have no setters, so they always return the bitmaps
    /// the constructor stored.
    /// </summary>
    public Bitmap DockPaneActive_Close { get { return tileBitmap11; } }

    public Bitmap DockPaneActive_Dock { get { return tileBitmap12; } }

    public Bitmap DockPaneActive_Option { get { return tileBitmap13; } }

    /// <summary>
    /// The DockPaneHover properties hold glyphs tinted with the inactive-hovered caption-button
    /// palette, while the DockPaneActiveHover ones use the active-hovered palette.
    /// </summary>
    public Bitmap DockPaneHover_Close { get { return tileBitmap14; } }

    internal void SetTileBitmap14(Bitmap bitmap) { tileBitmap14 = bitmap; }

    public Bitmap DockPaneHover_List { get { return tileBitmap15; } }

    internal void SetTileBitmap15(Bitmap bitmap) { tileBitmap15 = bitmap; }

    public Bitmap DockPaneHover_Dock { get { return tileBitmap16; } }

    internal void SetTileBitmap16(Bitmap bitmap) { tileBitmap16 = bitmap; }

    /// <summary>
    /// Built from Bitmap17 with the active-hovered button palette, including its Border.
    /// </summary>
    public Bitmap DockPaneActiveHover_AutoHide { get { return tileBitmap17; } }

    internal void SetTileBitmap17(Bitmap bitmap) { tileBitmap17 = bitmap; }

    public Bitmap DockPaneHover_Option { get { return tileBitmap18; } }

    internal void SetTileBitmap18(Bitmap bitmap) { tileBitmap18 = bitmap; }

    public Bitmap DockPaneHover_OptionOverflow { get { return tileBitmap19; } }

    internal void SetTileBitmap19(Bitmap bitmap) { tileBitmap19 = bitmap; }

    /// <summary>
    /// The DockPanePress glyphs combine the caption-button pressed palette for Close, Dock,
    /// AutoHide and Option with the overflow-button pressed palette for List and OptionOverflow.
    /// </summary>
    public Bitmap DockPanePress_Close { get { return tileBitmap20; } }

    internal void SetTileBitmap20(Bitmap bitmap) { tileBitmap20 = bitmap; }

    public Bitmap DockPanePress_List { get { return tileBitmap21; } }

    internal void SetTileBitmap21(Bitmap bitmap) { tileBitmap21 = bitmap; }

    public Bitmap DockPanePress_Dock { get { return tileBitmap22; } }

    internal void SetTileBitmap22(Bitmap bitmap) { tileBitmap22 = bitmap; }

    public Bitmap DockPanePress_AutoHide { get { return tileBitmap23; } }

    internal void SetTileBitmap23(Bitmap bitmap) { tileBitmap23 = bitmap; }

    public Bitmap DockPanePress_Option { get { return tileBitmap24; } }

    internal void SetTileBitmap24(Bitmap bitmap) { tileBitmap24 = bitmap; }

    public Bitmap DockPanePress_OptionOverflow { get { return tileBitmap25; } }

    internal void SetTileBitmap25(Bitmap bitmap) { tileBitmap25 = bitmap; }

    /// <summary>
    /// Readonly, like the other two DockPaneActiveHover glyphs, so they keep the constructor's
    /// images.
    /// </summary>
    public Bitmap DockPaneActiveHover_Close { get { return tileBitmap26; } }

    public Bitmap DockPaneActiveHover_Dock { get { return tileBitmap27; } }

    public Bitmap DockPaneActiveHover_Option { get { return tileBitmap28; } }

    /// <summary>
    /// TabActive_Close holds the TabButtonSelectedActiveHovered glyph, which has a border.
    /// TabInactive_Close and TabLostFocus_Close hold borderless glyphs tinted from tab palettes.
    /// </summary>
    public Image TabActive_Close { get { return tileImage06; } }

    internal void SetTileImage06(Image image) { tileImage06 = image; }

    public Image TabInactive_Close { get { return tileImage07; } }

    internal void SetTileImage07(Image image) { tileImage07 = image; }

    public Image TabLostFocus_Close { get { return tileImage08; } }

    internal void SetTileImage08(Image image) { tileImage08 = image; }

    /// <summary>
    /// The TabHover images are split across both groups built in the constructor: TabHoverActive
    /// and TabHoverInactive use button palettes with a Border, while TabHoverLostFocus uses the
    /// borderless TabSelectedInactive palette.
    /// </summary>
    public Image TabHoverActive_Close { get { return tileImage09; } }

    internal void SetTileImage09(Image image) { tileImage09 = image; }

    public Image TabHoverInactive_Close { get { return tileImage10; } }

    internal void SetTileImage10(Image image) { tileImage10 = image; }

    public Image TabHoverLostFocus_Close { get { return tileImage11; } }

    internal void SetTileImage11(Image image) { tileImage11 = image; }

    /// <summary>
    /// The three pressed-tab close images are fixed at construction, with no setters behind them.
    /// </summary>
    public Image TabPressActive_Close { get { return tileImage12; } }

    public Image TabPressInactive_Close { get { return tileImage13; } }

    public Image TabPressLostFocus_Close { get { return tileImage14; } }
}
