using System.Drawing; // We need this for Bitmaps and Colors

/// <summary>
/// Holds the themed tile images that the rest of the interface reads through the getters. The
/// images are produced in the constructor, and later changes go only through the internal setters.
/// </summary>
internal sealed class TileSetBuilder : IMetrics
{
    /// <summary>
    /// Fields marked readonly are fixed after construction. The others can be replaced through
    /// their internal setters.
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
    private readonly Bitmap tileBitmap26;
    private readonly Bitmap tileBitmap27;
    private readonly Bitmap tileBitmap28;
    private Image tileImage06;
    private Image tileImage07;
    private Image tileImage08;
    private Image tileImage09;
    private Image tileImage10;
    private Image tileImage11;
    private readonly Image tileImage12;
    private readonly Image tileImage13;
    private readonly Image tileImage14;
    private readonly ThemePalette theme;

    /// <summary>
    /// Builds every tile eagerly. The swatches must exist before the composites, and the composites
    /// before the centred previews and crosses. After this runs, each field with a setter holds
    /// whatever the renderer returned.
    /// </summary>
    public TileSetBuilder(ThemedToolStripComponent component)
    {
        // Every colour below comes from this theme and is read once. The images reflect the theme
        // only as it was when the builder was made.
        theme = component.GetTheme();
        // These two tiles take the bundled bitmaps as they are, with no theme colour applied.
        SetTileBitmap03(ImageResources2.Bitmap01());
        SetTileBitmap04(ImageResources2.Bitmap02());
        // The seven animator colours are read before any drawing, so every composite in one build
        // uses the same values.
        Color baseColor = theme.GetAnimator().llr();
        Color outerColor = theme.GetAnimator().lln();
        Color overlayColor = theme.GetAnimator().llp();
        Color innerColor = theme.GetAnimator().llm();
        Color borderColor = theme.GetAnimator().llo();
        Color frameColor = theme.GetAnimator().lls();
        Color tintColor = theme.GetAnimator().llq();
        // ToArgb compares only the packed colour values, so a named colour and an unnamed colour
        // with the same channels count as equal, which Color's own equality would not do. When
        // tint matches border, no tint swatch is built and null is passed on as the tint layer.
        bool hasTint = tintColor.ToArgb() != borderColor.ToArgb();

        // Every swatch and composite in this chain is disposed when the block exits, so none may
        // be stored in a field or returned. Only results built from them inside the block are
        // kept. A null tint swatch is allowed, because using skips Dispose on a null resource. The
        // second composite passes null for both base arguments, so it has no base layer. All solid
        // swatches share size 32, and the centre swatch is 40.
        using (Bitmap baseSwatch = BitmapRenderer.CreateSolidSwatch(baseColor, 32, component.GetStrategy()))
        using (Bitmap frameSwatch = BitmapRenderer.CreateSolidSwatch(frameColor, 32, component.GetStrategy()))
        using (Bitmap tintSwatch = hasTint ? BitmapRenderer.CreateSolidSwatch(tintColor, 32, component.GetStrategy()) : null)
        using (Bitmap centerSwatch = BitmapRenderer.CreateSwatch(innerColor, outerColor, 40, component.GetStrategy()))
        using (Bitmap firstComposite = BitmapRenderer.ComposeBitmaps(ImageResources2.Bitmap03(), baseSwatch, ImageResources2.Bitmap21(), frameSwatch, ImageResources2.Bitmap12(), borderColor, component.GetStrategy(), ImageResources2.Bitmap07(), tintSwatch, new Color?(overlayColor)))
        using (Bitmap secondComposite = BitmapRenderer.ComposeBitmaps(null, null, ImageResources2.Bitmap22(), frameSwatch, ImageResources2.Bitmap12(), borderColor, component.GetStrategy(), ImageResources2.Bitmap08(), tintSwatch, new Color?(overlayColor)))
        using (Bitmap thirdComposite = BitmapRenderer.ComposeBitmaps(ImageResources2.Bitmap04(), baseSwatch, ImageResources2.Bitmap23(), frameSwatch, ImageResources2.Bitmap12(), borderColor, component.GetStrategy(), ImageResources2.Bitmap09(), tintSwatch, new Color?(overlayColor)))
        using (Bitmap fourthComposite = BitmapRenderer.ComposeBitmaps(ImageResources2.Bitmap05(), baseSwatch, ImageResources2.Bitmap24(), frameSwatch, ImageResources2.Bitmap12(), borderColor, component.GetStrategy(), ImageResources2.Bitmap10(), tintSwatch, new Color?(overlayColor)))
        using (Bitmap fifthComposite = BitmapRenderer.ComposeBitmaps(ImageResources2.Bitmap06(), baseSwatch, ImageResources2.Bitmap25(), frameSwatch, ImageResources2.Bitmap12(), borderColor, component.GetStrategy(), ImageResources2.Bitmap11(), tintSwatch, new Color?(overlayColor)))
        {
            // All five previews use the one centre swatch, so the order of these five calls does
            // not matter.
            SetTileImage01(BitmapRenderer.CenterImage(firstComposite, centerSwatch));
            SetTileImage02(BitmapRenderer.CenterImage(secondComposite, centerSwatch));
            SetTileImage03(BitmapRenderer.CenterImage(thirdComposite, centerSwatch));
            SetTileImage04(BitmapRenderer.CenterImage(fourthComposite, centerSwatch));
            SetTileImage05(BitmapRenderer.CenterImage(fifthComposite, centerSwatch));
            using (Bitmap outline = BitmapRenderer.DrawFrameOutline(ImageResources2.Bitmap13(), innerColor, outerColor, component.GetStrategy()))
            {
                // The outline and all five composites are disposed after these two calls, so both
                // cross images must be built here inside the nested block.
                SetTileBitmap01(BitmapRenderer.ComposeCross(outline, firstComposite, secondComposite, thirdComposite, fourthComposite, fifthComposite));
                // Same arguments as the call above, so both fields depend on identical inputs.
                SetTileBitmap02(BitmapRenderer.ComposeCross(outline, firstComposite, secondComposite, thirdComposite, fourthComposite, fifthComposite));
            }
        }

        // Pen-based glyphs pass no third colour, while the brush-based ones below pass gmm as the
        // third colour.
        SetTileImage07(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.GetFirstPen().ell(), theme.GetFirstPen().elk(), default(Color?)));
        SetTileImage08(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.GetThirdPen().ell(), theme.GetThirdPen().elk(), default(Color?)));
        SetTileImage11(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.GetSecondPen().ell(), theme.GetSecondPen().elk(), default(Color?)));
        SetTileImage06(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.GetThirdBrush().gmn(), theme.GetThirdBrush().gml(), new Color?(theme.GetThirdBrush().gmm())));
        SetTileImage09(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.GetSeventhBrush().gmn(), theme.GetSeventhBrush().gml(), new Color?(theme.GetSeventhBrush().gmm())));
        SetTileImage10(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.GetFifthBrush().gmn(), theme.GetFifthBrush().gml(), new Color?(theme.GetFifthBrush().gmm())));
        // The readonly fields tileImage12-14, tileBitmap11-13 and tileBitmap26-28 have no setter
        // and can only be assigned in this constructor. Moving these lines into a method would not
        // compile.
        tileImage12 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.GetFourthBrush().gmn(), theme.GetFourthBrush().gml(), new Color?(theme.GetFourthBrush().gmm()));
        tileImage13 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.GetEighthBrush().gmn(), theme.GetEighthBrush().gml(), new Color?(theme.GetEighthBrush().gmm()));
        tileImage14 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap14(), theme.GetSixthBrush().gmn(), theme.GetSixthBrush().gml(), new Color?(theme.GetSixthBrush().gmm()));

        // Bitmap15 and Bitmap16 are tinted as pairs with the same colours, so each pair should
        // change together.
        SetTileBitmap06(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap15(), theme.GetCollection().gzt(), theme.GetGradient().iyv(), default(Color?)));
        SetTileBitmap10(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap16(), theme.GetCollection().gzt(), theme.GetGradient().iyv(), default(Color?)));
        SetTileBitmap15(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap15(), theme.GetFirstBrush().gmn(), theme.GetFirstBrush().gml(), new Color?(theme.GetFirstBrush().gmm())));
        SetTileBitmap19(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap16(), theme.GetFirstBrush().gmn(), theme.GetFirstBrush().gml(), new Color?(theme.GetFirstBrush().gmm())));
        SetTileBitmap21(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap15(), theme.GetSecondBrush().gmn(), theme.GetSecondBrush().gml(), new Color?(theme.GetSecondBrush().gmm())));
        SetTileBitmap25(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap16(), theme.GetSecondBrush().gmn(), theme.GetSecondBrush().gml(), new Color?(theme.GetSecondBrush().gmm())));
        // Bitmap18, 19 and 20 form one set per style or brush. Bitmap17 is added for the first
        // style and for the ninth and tenth brushes, but not for the second style.
        SetTileBitmap05(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap18(), theme.GetSecondStyle().kmn(), theme.GetSecondStyle().kmm(), default(Color?)));
        SetTileBitmap07(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap19(), theme.GetSecondStyle().kmn(), theme.GetSecondStyle().kmm(), default(Color?)));
        SetTileBitmap09(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap20(), theme.GetSecondStyle().kmn(), theme.GetSecondStyle().kmm(), default(Color?)));
        tileBitmap11 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap18(), theme.GetFirstStyle().kmn(), theme.GetFirstStyle().kmm(), default(Color?));
        tileBitmap12 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap19(), theme.GetFirstStyle().kmn(), theme.GetFirstStyle().kmm(), default(Color?));
        tileBitmap13 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap20(), theme.GetFirstStyle().kmn(), theme.GetFirstStyle().kmm(), default(Color?));
        SetTileBitmap08(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap17(), theme.GetFirstStyle().kmn(), theme.GetFirstStyle().kmm(), default(Color?)));
        SetTileBitmap14(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap18(), theme.GetEleventhBrush().gmn(), theme.GetEleventhBrush().gml(), new Color?(theme.GetEleventhBrush().gmm())));
        SetTileBitmap16(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap19(), theme.GetEleventhBrush().gmn(), theme.GetEleventhBrush().gml(), new Color?(theme.GetEleventhBrush().gmm())));
        SetTileBitmap18(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap20(), theme.GetEleventhBrush().gmn(), theme.GetEleventhBrush().gml(), new Color?(theme.GetEleventhBrush().gmm())));
        tileBitmap26 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap18(), theme.GetNinthBrush().gmn(), theme.GetNinthBrush().gml(), new Color?(theme.GetNinthBrush().gmm()));
        tileBitmap27 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap19(), theme.GetNinthBrush().gmn(), theme.GetNinthBrush().gml(), new Color?(theme.GetNinthBrush().gmm()));
        tileBitmap28 = BitmapRenderer.TintWithBorder(ImageResources2.Bitmap20(), theme.GetNinthBrush().gmn(), theme.GetNinthBrush().gml(), new Color?(theme.GetNinthBrush().gmm()));
        SetTileBitmap17(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap17(), theme.GetNinthBrush().gmn(), theme.GetNinthBrush().gml(), new Color?(theme.GetNinthBrush().gmm())));
        SetTileBitmap20(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap18(), theme.GetTenthBrush().gmn(), theme.GetTenthBrush().gml(), new Color?(theme.GetTenthBrush().gmm())));
        SetTileBitmap22(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap19(), theme.GetTenthBrush().gmn(), theme.GetTenthBrush().gml(), new Color?(theme.GetTenthBrush().gmm())));
        SetTileBitmap24(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap20(), theme.GetTenthBrush().gmn(), theme.GetTenthBrush().gml(), new Color?(theme.GetTenthBrush().gmm())));
        SetTileBitmap23(BitmapRenderer.TintWithBorder(ImageResources2.Bitmap17(), theme.GetTenthBrush().gmn(), theme.GetTenthBrush().gml(), new Color?(theme.GetTenthBrush().gmm())));
    }

    /// <summary>
    /// Returns the stored instance itself, so every caller shares one bitmap.
    /// </summary>
    public Bitmap TileBitmap01 { get { return tileBitmap01; } }

    /// <summary>
    /// Replaces the stored reference only. This setter does nothing with the bitmap it replaces.
    /// </summary>
    internal void SetTileBitmap01(Bitmap bitmap) { tileBitmap01 = bitmap; }

    public Bitmap TileBitmap02 { get { return tileBitmap02; } }

    internal void SetTileBitmap02(Bitmap bitmap) { tileBitmap02 = bitmap; }

    public Bitmap TileBitmap03 { get { return tileBitmap03; } }

    internal void SetTileBitmap03(Bitmap bitmap) { tileBitmap03 = bitmap; }

    public Bitmap TileBitmap04 { get { return tileBitmap04; } }

    internal void SetTileBitmap04(Bitmap bitmap) { tileBitmap04 = bitmap; }

    /// <summary>
    /// Holds the first composite centred on the centre swatch, as set in the constructor.
    /// </summary>
    public Image TileImage01 { get { return tileImage01; } }

    internal void SetTileImage01(Image image) { tileImage01 = image; }

    public Image TileImage02 { get { return tileImage02; } }

    internal void SetTileImage02(Image image) { tileImage02 = image; }

    public Image TileImage03 { get { return tileImage03; } }

    internal void SetTileImage03(Image image) { tileImage03 = image; }

    public Image TileImage04 { get { return tileImage04; } }

    internal void SetTileImage04(Image image) { tileImage04 = image; }

    public Image TileImage05 { get { return tileImage05; } }

    internal void SetTileImage05(Image image) { tileImage05 = image; }

    public Bitmap TileBitmap05 { get { return tileBitmap05; } }

    internal void SetTileBitmap05(Bitmap bitmap) { tileBitmap05 = bitmap; }

    public Bitmap TileBitmap06 { get { return tileBitmap06; } }

    internal void SetTileBitmap06(Bitmap bitmap) { tileBitmap06 = bitmap; }

    public Bitmap TileBitmap07 { get { return tileBitmap07; } }

    internal void SetTileBitmap07(Bitmap bitmap) { tileBitmap07 = bitmap; }

    public Bitmap TileBitmap08 { get { return tileBitmap08; } }

    internal void SetTileBitmap08(Bitmap bitmap) { tileBitmap08 = bitmap; }

    public Bitmap TileBitmap09 { get { return tileBitmap09; } }

    internal void SetTileBitmap09(Bitmap bitmap) { tileBitmap09 = bitmap; }

    public Bitmap TileBitmap10 { get { return tileBitmap10; } }

    internal void SetTileBitmap10(Bitmap bitmap) { tileBitmap10 = bitmap; }

    /// <summary>
    /// Has no setter, because the field is readonly and is assigned only in the constructor.
    /// </summary>
    public Bitmap TileBitmap11 { get { return tileBitmap11; } }

    public Bitmap TileBitmap12 { get { return tileBitmap12; } }

    public Bitmap TileBitmap13 { get { return tileBitmap13; } }

    public Bitmap TileBitmap14 { get { return tileBitmap14; } }

    internal void SetTileBitmap14(Bitmap bitmap) { tileBitmap14 = bitmap; }

    public Bitmap TileBitmap15 { get { return tileBitmap15; } }

    internal void SetTileBitmap15(Bitmap bitmap) { tileBitmap15 = bitmap; }

    public Bitmap TileBitmap16 { get { return tileBitmap16; } }

    internal void SetTileBitmap16(Bitmap bitmap) { tileBitmap16 = bitmap; }

    public Bitmap TileBitmap17 { get { return tileBitmap17; } }

    internal void SetTileBitmap17(Bitmap bitmap) { tileBitmap17 = bitmap; }

    public Bitmap TileBitmap18 { get { return tileBitmap18; } }

    internal void SetTileBitmap18(Bitmap bitmap) { tileBitmap18 = bitmap; }

    public Bitmap TileBitmap19 { get { return tileBitmap19; } }

    internal void SetTileBitmap19(Bitmap bitmap) { tileBitmap19 = bitmap; }

    public Bitmap TileBitmap20 { get { return tileBitmap20; } }

    internal void SetTileBitmap20(Bitmap bitmap) { tileBitmap20 = bitmap; }

    public Bitmap TileBitmap21 { get { return tileBitmap21; } }

    internal void SetTileBitmap21(Bitmap bitmap) { tileBitmap21 = bitmap; }

    public Bitmap TileBitmap22 { get { return tileBitmap22; } }

    internal void SetTileBitmap22(Bitmap bitmap) { tileBitmap22 = bitmap; }

    public Bitmap TileBitmap23 { get { return tileBitmap23; } }

    internal void SetTileBitmap23(Bitmap bitmap) { tileBitmap23 = bitmap; }

    public Bitmap TileBitmap24 { get { return tileBitmap24; } }

    internal void SetTileBitmap24(Bitmap bitmap) { tileBitmap24 = bitmap; }

    public Bitmap TileBitmap25 { get { return tileBitmap25; } }

    internal void SetTileBitmap25(Bitmap bitmap) { tileBitmap25 = bitmap; }

    public Bitmap TileBitmap26 { get { return tileBitmap26; } }

    public Bitmap TileBitmap27 { get { return tileBitmap27; } }

    public Bitmap TileBitmap28 { get { return tileBitmap28; } }

    public Image TileImage06 { get { return tileImage06; } }

    internal void SetTileImage06(Image image) { tileImage06 = image; }

    public Image TileImage07 { get { return tileImage07; } }

    internal void SetTileImage07(Image image) { tileImage07 = image; }

    public Image TileImage08 { get { return tileImage08; } }

    internal void SetTileImage08(Image image) { tileImage08 = image; }

    public Image TileImage09 { get { return tileImage09; } }

    internal void SetTileImage09(Image image) { tileImage09 = image; }

    public Image TileImage10 { get { return tileImage10; } }

    internal void SetTileImage10(Image image) { tileImage10 = image; }

    public Image TileImage11 { get { return tileImage11; } }

    internal void SetTileImage11(Image image) { tileImage11 = image; }

    public Image TileImage12 { get { return tileImage12; } }

    public Image TileImage13 { get { return tileImage13; } }

    public Image TileImage14 { get { return tileImage14; } }
}
