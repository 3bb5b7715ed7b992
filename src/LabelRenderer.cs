/*
 * Draws text labels on a RenderContext, with a small markup in which ^{...} and _{...} segments
 * are drawn at a scaled font size and shifted by fixed fractions of it. Text with neither of two
 * looked-up markers goes straight to the context's DrawLabel and MeasureText. Marked-up text is
 * laid out twice by LayoutText: once only measuring, to get the block size from which the
 * alignment offsets follow, and once drawing with those offsets. TextLayoutState.RenderRun places
 * each run, rotating its position about the label origin.
 */
using System;
using System.Linq;

internal static partial class LabelRenderer
{
/// <summary>
/// Offsets and scales are fractions of the font size, set once in the static constructor: at size
/// 10 a subscript is shifted by 6 on y, a superscript by 0, and both are drawn at size 6.2.
/// </summary>
private static double subscriptOffset;
private static double subscriptScale;
private static double superscriptOffset;
private static double superscriptScale;
static LabelRenderer()
{
    LabelRenderer.SetSubscriptOffset(0.6);
    LabelRenderer.SetSuperscriptOffset(0.0);
    LabelRenderer.SetSubscriptScale(0.62);
    LabelRenderer.SetSuperscriptScale(0.62);
}
private static double GetSubscriptOffset()
{
    return LabelRenderer.subscriptOffset;
}
private static void SetSubscriptOffset(double value)
{
    LabelRenderer.subscriptOffset = value;
}
private static double GetSubscriptScale()
{
    return LabelRenderer.subscriptScale;
}
private static void SetSubscriptScale(double value)
{
    LabelRenderer.subscriptScale = value;
}
private static double GetSuperscriptOffset()
{
    return LabelRenderer.superscriptOffset;
}
private static void SetSuperscriptOffset(double value)
{
    LabelRenderer.superscriptOffset = value;
}
private static double GetSuperscriptScale()
{
    return LabelRenderer.superscriptScale;
}
private static void SetSuperscriptScale(double value)
{
    LabelRenderer.superscriptScale = value;
}
public static LabelStyle DrawTextAndMeasure(this RenderContext @this, Point2D position, string text, ArgbColor color, string fontName, double fontSize, double spacing, double rotation, HorizontalAlign horizontal, VerticalAlign vertical, System.Nullable<LabelStyle> style, bool measure)
{
    if (string.IsNullOrEmpty(text))
    {
        return LabelStyle.Empty;
    }
    // Only text holding either looked-up marker takes the two-pass layout; the first pass measures
    // at zero offset so the offsets can come from the whole block size.
    if (text.Contains(StringTable.Lookup(1354102986)) || text.Contains(StringTable.Lookup(1354102979)))
    {
        var x = position.X();
        var y = position.Y();
        var size = LabelRenderer.LayoutText(@this, x, y, 0.0, 0.0, text, color, fontName, fontSize, spacing, true, rotation);
        var offsetX = 0.0;
        var offsetY = 0.0;
        // Center shifts by half the width or height, Right or Top by all of it, and any other
        // alignment leaves 0: a block 40 wide aligned right starts at x - 40.
        if (horizontal != HorizontalAlign.Center)
        {
            if (horizontal == HorizontalAlign.Right)
            {
                offsetX = -size.Width();
            }
        }
        else
        {
            offsetX = -size.Width() * 0.5;
        }
        if (vertical != VerticalAlign.Center)
        {
            if (vertical == VerticalAlign.Top)
            {
                offsetY = -size.Height();
            }
        }
        else
        {
            offsetY = -size.Height() * 0.5;
        }
        LabelRenderer.LayoutText(@this, x, y, offsetX, offsetY, text, color, fontName, fontSize, spacing, false, rotation);
        // The size returned is the measuring pass's unrotated bounding box; without measure the
        // caller gets LabelStyle.Empty even though the size was computed.
        if (!measure)
        {
            return LabelStyle.Empty;
        }
        return size;
    }
    @this.DrawLabel(position, text, color, fontName, fontSize, spacing, rotation, horizontal, vertical, style);
    if (measure)
    {
        return @this.MeasureText(text, fontName, fontSize, spacing);
    }
    return LabelStyle.Empty;
}
public static void DrawText(this RenderContext @this, Point2D position, string text, ArgbColor color, string fontName, double fontSize, double spacing, double rotation, HorizontalAlign horizontal, VerticalAlign vertical, System.Nullable<LabelStyle> style)
{
    LabelRenderer.DrawTextAndMeasure(@this, position, text, color, fontName, fontSize, spacing, rotation, horizontal, vertical, style, false);
}
/// <summary>
/// text must not be null, since Contains is called on it directly. Marked-up text is measured by a
/// measure-only layout at the origin with no rotation, so the color passed has no effect.
/// </summary>
public static LabelStyle MeasureText(this RenderContext @this, string text, string fontName, double fontSize, double spacing)
{
    if (text.Contains(StringTable.Lookup(1354102986)) || text.Contains(StringTable.Lookup(1354102979)))
    {
        return LabelRenderer.LayoutText(@this, 0.0, 0.0, 0.0, 0.0, text, NamedColors.Black, fontName, fontSize, spacing, true, 0.0);
    }
    return @this.MeasureText(text, fontName, fontSize, spacing);
}
/// <summary>
/// Lays out text left to right from (x, y), growing a bounding box that starts at the origin
/// itself, and returns its width and height; when measureOnly is false each run is also drawn,
/// shifted by (offsetX, offsetY).
/// </summary>
private static LabelStyle LayoutText(RenderContext context, double x, double y, double offsetX, double offsetY, string text, ArgbColor color, string fontName, double fontSize, double spacing, bool measureOnly, double rotation)
{
    var state = new TextLayoutState();
    state.Measure = measureOnly;
    state.OriginX = x;
    state.Size = offsetX;
    state.OriginY = y;
    state.Gap = offsetY;
    state.Context = context;
    state.Font = color;
    state.FontName = fontName;
    state.Spacing = spacing;
    state.Rotation = rotation;
    var index = 0;
    var radians = state.Rotation * Math.PI / 180.0;
    // Rounding to five places makes right angles exact, so 90 degrees gives a cosine of 0 rather
    // than a tiny residue.
    state.CosAngle = Math.Round(Math.Cos(radians), 5);
    state.SinAngle = Math.Round(Math.Sin(radians), 5);
    var cursorX = state.OriginX;
    var maxX = state.OriginX;
    var minX = state.OriginX;
    var baseY = state.OriginY;
    var maxY = state.OriginY;
    var minY = state.OriginY;
    var superOffset = fontSize * LabelRenderer.GetSuperscriptOffset();
    var subOffset = fontSize * LabelRenderer.GetSubscriptOffset();
    var superSize = fontSize * LabelRenderer.GetSuperscriptScale();
    var subSize = fontSize * LabelRenderer.GetSubscriptScale();
    System.Func<double, double, string, double, LabelStyle> renderRun = state.RenderRun;
    while (index < text.Length)
    {
        // A script segment runs from after the opening brace to the first closing brace; braces do
        // not nest, and an unclosed ^{ or _{ falls through to be drawn as plain text.
        if (index + 1 < text.Length && text[index] == '^' && text[index + 1] == '{')
        {
            var closing = text.IndexOf('}', index);
            if (closing != -1)
            {
                var part = text.Substring(index + 2, closing - index - 2);
                index = closing + 1;
                // Scripts start at cursorX without moving it, so a superscript directly followed
                // by a subscript share the same x; only the box grows.
                var partX = cursorX;
                var partY = baseY + superOffset;
                var partSize = renderRun(partX, partY, part, superSize);
                maxX = Math.Max(partX + partSize.Width(), maxX);
                maxY = Math.Max(partY + partSize.Height(), maxY);
                minX = Math.Min(partX, minX);
                minY = Math.Min(partY, minY);
                continue;
            }
        }
        if (index + 1 < text.Length && text[index] == '_' && text[index + 1] == '{')
        {
            var closing = text.IndexOf('}', index);
            if (closing != -1)
            {
                var part = text.Substring(index + 2, closing - index - 2);
                index = closing + 1;
                var partX = cursorX;
                var partY = baseY + subOffset;
                var partSize = renderRun(partX, partY, part, subSize);
                maxX = Math.Max(partX + partSize.Width(), maxX);
                maxY = Math.Max(partY + partSize.Height(), maxY);
                minX = Math.Min(partX, minX);
                minY = Math.Min(partY, minY);
                continue;
            }
        }
        // The search starts at index + 1 so each plain run takes at least one character, which
        // keeps the loop advancing even when the run begins with a character from the looked-up
        // set.
        var next = text.IndexOfAny(StringTable.Lookup(1354102964).ToCharArray(), index + 1);
        string run;
        if (next == -1)
        {
            run = text.Substring(index);
            index = text.Length;
        }
        else
        {
            run = text.Substring(index, next - index);
            index = next;
        }
        // Each plain run starts 2 units past the box's right edge, clearing any script before it:
        // from origin 0, a run 8 wide is drawn at x 2, maxX becomes 10, a following script starts
        // at 10 and a following plain run at 12.
        cursorX = maxX + 2.0;
        var runSize = renderRun(cursorX, baseY, run, fontSize);
        maxX = Math.Max(cursorX + runSize.Width(), maxX);
        maxY = Math.Max(baseY + runSize.Height(), maxY);
        minX = Math.Min(cursorX, minX);
        minY = Math.Min(baseY, minY);
        cursorX = maxX;
    }
    return new LabelStyle(maxX - minX, maxY - minY);
}
private sealed partial class TextLayoutState
{
    public bool Measure;
    public double OriginX;
    public double Size;
    public double CosAngle;
    public double OriginY;
    public double Gap;
    public double SinAngle;
    public RenderContext Context;
    public ArgbColor Font;
    public string FontName;
    public double Spacing;
    public double Rotation;

    /// <summary>
    /// Draws one run of text at (x, y) of the unrotated layout, shifted by the alignment offsets
    /// (Size, Gap) and turned about the origin by the rotation, unless only measuring; returns the
    /// run's size.
    /// </summary>
    public LabelStyle RenderRun(double x, double y, string text, double fontSize)
    {
        if (!Measure)
        {
            // Offset of the run from the origin, alignment offsets included, which the next line
            // rotates by the rotation angle about (OriginX, OriginY).
            double dx = x - OriginX + Size;
            double dy = y - OriginY + Gap;
            Point2D position = new Point2D(OriginX + dx * CosAngle - dy * SinAngle, OriginY + dx * SinAngle + dy * CosAngle);
            Context.DrawLabel(position, text, Font, FontName, fontSize, Spacing, Rotation, HorizontalAlign.Left, VerticalAlign.Top, null);
        }
        // The size is measured even when drawing, so the measuring and drawing passes advance by
        // the same amounts and place every run alike.
        return Context.MeasureText(text, FontName, fontSize, Spacing);
    }
}
}
