/*
 * Renders shapes, point paths, text and images onto the single page of a PDF document created in
 * the constructor, and writes the document out through SaveTo. Drawing methods flip y by
 * subtracting it from the page height, and they scale font sizes, line widths and dash lengths by
 * 72/96. DrawShape, DrawPointGroups and DrawRectangle return early when neither stroke nor fill is
 * visible. Converted images are cached per ImageFile for the drawer's lifetime, and CanDraw opens
 * a ClosePath that ResetClip's Stroke closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed partial class PageDrawer : ShapeRendererBase
{
    private readonly PdfDocument document;
    /// <summary>
    /// Keyed by the source image alone, so the interpolate flag only matters on the first
    /// conversion of an image. Entries live as long as the drawer.
    /// </summary>
    private readonly Dictionary<ImageFile, FontMetrics> imageCache = new Dictionary<ImageFile, FontMetrics>();

    /// <summary>
    /// Creates the document with one page of the given size. The background rectangle is added only
    /// when background.IsVisible() holds.
    /// </summary>
    public PageDrawer(double width, double height, ArgbColor background)
    {
        document = new PdfDocument();
        document.AddPage(width, height);
        this.SetActive(false);
        if (background.IsVisible())
        {
            ColorExtensions2.ApplyStrokeColor(document, background);
            document.AppendRoundedRectangle(0d, 0d, width, height);
        }
    }

    public void SaveTo(Stream stream)
    {
        document.Save(stream);
    }

    /// <summary>
    /// Chooses one of three calls. When both colours apply it passes true to FillRoundedRectangle,
    /// stroke alone passes false, and fill alone goes to FillEllipse. A thickness of zero or less
    /// counts as no stroke.
    /// </summary>
    public override void DrawShape(Bounds rect, ArgbColor fill, ArgbColor stroke, double thickness)
    {
        bool isStroked = stroke.IsVisible() && thickness > 0d;
        bool isFilled = fill.IsVisible();
        if (!isStroked && !isFilled)
        {
            return;
        }

        // Flips the top edge into page coordinates: on a page 792 high, Top 100 gives y 692.
        double y = document.PageHeight() - rect.Top();
        if (isStroked)
        {
            SetThickness(thickness);
            ColorExtensions2.ApplyFillColor(document, stroke);
            if (isFilled)
            {
                ColorExtensions2.ApplyStrokeColor(document, fill);
                document.FillRoundedRectangle(rect.Left(), y, rect.Width(), rect.Height(), true);
                return;
            }

            document.FillRoundedRectangle(rect.Left(), y, rect.Width(), rect.Height(), false);
            return;
        }

        ColorExtensions2.ApplyStrokeColor(document, fill);
        document.FillEllipse(rect.Left(), y, rect.Width(), rect.Height());
    }

    /// <summary>
    /// Needs at least one point, because points[0] is read without a check; a single point produces
    /// only a MoveTo. The dash pattern set here is reset at the end so it does not carry into later
    /// drawing.
    /// </summary>
    public override void DrawPoints(IList<Point2D> points, ArgbColor stroke, double thickness, double[] dashArray, Alignment3 lineJoin, bool aliased)
    {
        ColorExtensions2.ApplyFillColor(document, stroke);
        SetThickness(thickness);
        if (dashArray != null)
        {
            SetDashes(dashArray, 0d);
        }

        document.SetLineJoin(ConvertJoin(lineJoin));
        double pageHeight = document.PageHeight();
        document.MoveTo(points[0].X(), pageHeight - points[0].Y());
        for (int i = 1; i < points.Count; i++)
        {
            document.LineTo(points[i].X(), pageHeight - points[i].Y());
        }

        document.SetClipRule(false);
        if (dashArray != null)
        {
            document.ResetDashPattern();
        }
    }

    /// <summary>
    /// Builds the path before any colour is set, then picks the paint step. Stroke with fill calls
    /// PaintPath, stroke alone calls SetClipRule(true), and fill alone calls SetFillRule(false).
    /// Unlike DrawPoints, it returns early when nothing is visible.
    /// </summary>
    public override void DrawPointGroups(IList<Point2D> points, ArgbColor fill, ArgbColor stroke, double thickness, double[] dashArray, Alignment3 lineJoin, bool aliased)
    {
        bool isStroked = stroke.IsVisible() && thickness > 0d;
        bool isFilled = fill.IsVisible();
        if (!isStroked && !isFilled)
        {
            return;
        }

        double pageHeight = document.PageHeight();
        document.MoveTo(points[0].X(), pageHeight - points[0].Y());
        for (int i = 1; i < points.Count; i++)
        {
            document.LineTo(points[i].X(), pageHeight - points[i].Y());
        }

        if (isStroked)
        {
            ColorExtensions2.ApplyFillColor(document, stroke);
            SetThickness(thickness);
            if (dashArray != null)
            {
                SetDashes(dashArray, 0d);
            }

            document.SetLineJoin(ConvertJoin(lineJoin));
            if (isFilled)
            {
                ColorExtensions2.ApplyStrokeColor(document, fill);
                document.PaintPath(true, false);
            }
            else
            {
                document.SetClipRule(true);
            }

            if (dashArray != null)
            {
                document.ResetDashPattern();
            }
        }
        else
        {
            ColorExtensions2.ApplyStrokeColor(document, fill);
            document.SetFillRule(false);
        }
    }

    /// <summary>
    /// Makes the same three-way choice as DrawShape, using DrawRectangle for the stroked cases and
    /// AppendRoundedRectangle when only the fill is visible.
    /// </summary>
    public override void DrawRectangle(Bounds rect, ArgbColor fill, ArgbColor stroke, double thickness)
    {
        bool isStroked = stroke.IsVisible() && thickness > 0d;
        bool isFilled = fill.IsVisible();
        if (!isStroked && !isFilled)
        {
            return;
        }

        double y = document.PageHeight() - rect.Top();
        if (isStroked)
        {
            SetThickness(thickness);
            ColorExtensions2.ApplyFillColor(document, stroke);
            if (isFilled)
            {
                ColorExtensions2.ApplyStrokeColor(document, fill);
                document.DrawRectangle(rect.Left(), y, rect.Width(), rect.Height(), true);
                return;
            }

            document.DrawRectangle(rect.Left(), y, rect.Width(), rect.Height(), false);
            return;
        }

        ColorExtensions2.ApplyStrokeColor(document, fill);
        document.AppendRoundedRectangle(rect.Left(), y, rect.Width(), rect.Height());
    }

    /// <summary>
    /// Measures the text and clamps the box to maxSize when one is given, never below zero. It then
    /// moves the origin to position, rotates, and shifts by the alignment offset before drawing.
    /// </summary>
    public override void DrawLabel(Point2D position, string text, ArgbColor color, string fontFamily, double fontSize, double fontWeight, double rotation, HorizontalAlign horizontalAlignment, VerticalAlign verticalAlignment, LabelStyle? maxSize)
    {
        document.ClosePath();
        // The font size is scaled by 72/96, so 16 becomes 12. Weights above 500 pass true as
        // SetFont's first boolean: 600 gives true and 500 gives false.
        document.SetFont(fontFamily, fontSize / 96d * 72d, fontWeight > 500d, false);
        ColorExtensions2.ApplyStrokeColor(document, color);

        double width, height;
        document.TryGetFontMetrics(text, out width, out height);
        if (maxSize.HasValue)
        {
            if (width > maxSize.Value.Width())
            {
                width = Math.Max(maxSize.Value.Width(), 0d);
            }

            if (height > maxSize.Value.Height())
            {
                height = Math.Max(maxSize.Value.Height(), 0d);
            }
        }

        // For a box 40 wide and 10 high, Center gives dx -20 and Right gives -40, while Middle
        // gives dy -5 and Top gives -10. Any other alignment value keeps 0.
        double dx = 0d;
        if (horizontalAlignment == HorizontalAlign.Center)
        {
            dx = -width / 2d;
        }

        if (horizontalAlignment == HorizontalAlign.Right)
        {
            dx = -width;
        }

        double dy = 0d;
        if (verticalAlignment == VerticalAlign.Middle)
        {
            dy = -height / 2d;
        }

        if (verticalAlignment == VerticalAlign.Top)
        {
            dy = -height;
        }

        double y = document.PageHeight() - position.Y();
        document.Translate(position.X(), y);
        // Rotations within 1e-6 of zero are skipped. Others are applied negated, in line with the
        // flipped y axis.
        if (Math.Abs(rotation) > 1e-06)
        {
            document.Rotate(-rotation);
        }

        document.Translate(dx, dy);
        document.DrawRectangleFlag(0d, 0d, width, height, false);
        document.DrawText(0d, 0d, text);
        document.Stroke();
    }

    /// <summary>
    /// Uses the same size scaling and weight test as DrawLabel, so measured and drawn text agree.
    /// It also leaves that font set on the document.
    /// </summary>
    public override LabelStyle MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
    {
        document.SetFont(fontFamily, fontSize / 96d * 72d, fontWeight > 500d, false);
        double width, height;
        document.TryGetFontMetrics(text, out width, out height);
        return new LabelStyle(width, height);
    }

    /// <summary>
    /// Always returns true. Its ClosePath is matched by the Stroke in ResetClip, the same pairing
    /// that DrawLabel and ApplyStyle use within a single call.
    /// </summary>
    public override bool CanDraw(Bounds rect)
    {
        document.ClosePath();
        document.DrawRectangleFlag(rect.Left(), rect.Top(), rect.Width(), rect.Height(), false);
        return true;
    }

    public override void ResetClip()
    {
        document.Stroke();
    }

    /// <summary>
    /// Converts the image once and caches it. If conversion gives null, the call draws nothing and
    /// caches nothing, so a later call tries again. The whole image is scaled so that the source
    /// rectangle lands on the destination rectangle.
    /// </summary>
    public override void ApplyStyle(ImageFile image, double srcX, double srcY, double srcWidth, double srcHeight, double destX, double destY, double destWidth, double destHeight, double opacity, bool interpolate)
    {
        FontMetrics metrics;
        if (!imageCache.TryGetValue(image, out metrics))
        {
            metrics = FontLoader.ToPdfImage(image, interpolate);
            if (metrics == null)
            {
                return;
            }

            imageCache[image] = metrics;
        }

        document.ClosePath();
        // With image width 200, srcX 50, srcWidth 100, destX 10 and destWidth 50, the scale is
        // 0.5. That gives x = 10 - 25 = -15 and width = 100, so source column 50 falls on destX.
        double x = destX - srcX / srcWidth * destWidth;
        double width = metrics.GetWidth() / srcWidth * destWidth;
        double y = destY - srcY / srcHeight * destHeight;
        double height = metrics.GetHeight() / srcHeight * destHeight;
        document.DrawRectangleFlag(destX, document.PageHeight() - (destY - destHeight), destWidth, destHeight, false);
        document.Translate(x, document.PageHeight() - (y + height));
        document.Scale(width, height);
        document.DrawImage(metrics);
        document.Stroke();
    }

    /// <summary>
    /// Miter and Bevel pass through unchanged; every other value, Round included, becomes Round.
    /// </summary>
    private static Alignment3 ConvertJoin(Alignment3 lineJoin)
    {
        if (lineJoin == Alignment3.Miter)
        {
            return Alignment3.Miter;
        }

        if (lineJoin == Alignment3.Bevel)
        {
            return Alignment3.Bevel;
        }

        return Alignment3.Round;
    }

    /// <summary>
    /// Scales by 72/96, so a thickness of 4 becomes 3.
    /// </summary>
    private void SetThickness(double thickness)
    {
        document.SetFlatness(thickness / 96d * 72d);
    }

    /// <summary>
    /// The lengths and the phase get the same 72/96 scaling, so {8, 4} becomes {6, 3}.
    /// </summary>
    private void SetDashes(double[] dashArray, double phase)
    {
        document.SetDashPattern(dashArray.Select(ScaleDashLength).ToArray(), phase / 96d * 72d);
    }

    private static double ScaleDashLength(double length)
    {
        return length / 96d * 72d;
    }
}
