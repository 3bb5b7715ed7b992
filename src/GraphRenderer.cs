/*
 * Turns each drawing call (shape, polyline, polygon, rectangle, text, image) into one write on an
 * SvgWriter built over the given stream. Text is measured by the RenderContext passed to the
 * constructor, and DrawLabel uses it to space multi-line labels. If the background colour is
 * visible, it is written as a rectangle covering the full width and height before any other
 * drawing. Complete writes the footer, Finish finishes the writer, Clear flushes it, and Dispose
 * disposes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

internal sealed class GraphRenderer : ShapeRendererBase, IDisposable
{
    private readonly SvgWriter _writer;
    private bool _disposed;
    private RenderContext _textMeasurer;
    /// <summary>
    /// Only DrawLabel reads this flag, to choose the layout that shifts a whole block of lines at
    /// once. Dispose does not check it.
    /// </summary>
    private bool _ownsStream;

    public GraphRenderer(Stream stream, double width, double height, bool isDocument, RenderContext textMeasurer, ArgbColor background, bool ownsStream = false)
    {
        // A measurer is required because MeasureText passes every non-empty string to it, and
        // DrawLabel depends on that.
        if (textMeasurer == null)
        {
            throw new ArgumentNullException(StringTable.Lookup(1353981894), StringTable.Lookup(1353981881));
        }

        _writer = new SvgWriter(stream, width, height, isDocument);
        SetTextMeasurer(textMeasurer);
        SetOwnsStream(ownsStream);
        if (background.IsVisible())
        {
            _writer.WriteRectangle(0d, 0d, width, height, _writer.FormatStyle(background, NamedColors.Transparent, 0d, null, Alignment3.Miter));
        }
    }

    public RenderContext GetTextMeasurer() => _textMeasurer;

    public void SetTextMeasurer(RenderContext textMeasurer)
    {
        _textMeasurer = textMeasurer;
    }

    public bool GetOwnsStream() => _ownsStream;

    public void SetOwnsStream(bool ownsStream)
    {
        _ownsStream = ownsStream;
    }

    public void Finish()
    {
        _writer.Finish();
    }

    public void Complete()
    {
        _writer.WriteFooter();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public override void DrawShape(Bounds rect, ArgbColor fill, ArgbColor stroke, double thickness)
    {
        // Uses the rectangle's left and bottom as the origin, the same corner that DrawRectangle
        // passes.
        _writer.WriteLabel(rect.Left(), rect.Bottom(), rect.Width(), rect.Height(), _writer.FormatStyle(fill, stroke, thickness, null, Alignment3.Miter));
    }

    public override void DrawPoints(IList<Point2D> points, ArgbColor stroke, double thickness, double[] dashArray, Alignment3 lineJoin, bool aliased)
    {
        _writer.WritePolyline(points, _writer.FormatStyle(NamedColors.Transparent, stroke, thickness, dashArray, lineJoin));
    }

    public override void DrawPointGroups(IList<Point2D> points, ArgbColor fill, ArgbColor stroke, double thickness, double[] dashArray, Alignment3 lineJoin, bool aliased)
    {
        _writer.WritePolygon(points, _writer.FormatStyle(fill, stroke, thickness, dashArray, lineJoin));
    }

    public override void DrawRectangle(Bounds rect, ArgbColor fill, ArgbColor stroke, double thickness)
    {
        _writer.WriteRectangle(rect.Left(), rect.Bottom(), rect.Width(), rect.Height(), _writer.FormatStyle(fill, stroke, thickness, null, Alignment3.Miter));
    }

    public override void DrawLabel(Point2D position, string text, ArgbColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HorizontalAlign horizontalAlign, VerticalAlign verticalAlign, LabelStyle? maxSize)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // The text is split into lines by a pattern from the string table. The height of the whole
        // text is shared evenly across those lines.
        var lines = Regex.Split(text, StringTable.Lookup(1354043202));
        double lineHeight = MeasureText(text, fontFamily, fontSize, fontWeight).Height() / lines.Length;
        // One line-height step, rotated by the angle in degrees. At 0 it is (0, h) and at 90 it is
        // (-h, 0), so each line moves perpendicular to the text direction.
        var lineOffset = new Vector2(-Math.Sin(rotate / 180d * Math.PI) * lineHeight, Math.Cos(rotate / 180d * Math.PI) * lineHeight);

        if (GetOwnsStream())
        {
            // Moves the start back or forward by whole line steps, then writes every line as
            // bottom-aligned. With 3 lines, Bottom gives -2 steps, Top gives +1 and any other
            // value gives -0.5.
            double dy = verticalAlign == VerticalAlign.Bottom
                ? 1d - lines.Length
                : verticalAlign == VerticalAlign.Top ? 1d : 1d - lines.Length / 2d;
            verticalAlign = VerticalAlign.Bottom;
            position += lineOffset * dy;
            foreach (var line in lines)
            {
                MeasureText(line, fontFamily, fontSize, fontWeight);
                _writer.WriteArrow(position, line, fill, fontFamily, fontSize, fontWeight, rotate, horizontalAlign, verticalAlign);
                position += lineOffset;
            }

            return;
        }

        // Bottom-aligned text is written last line first, stepping against lineOffset. The last
        // line therefore sits at the anchor and earlier lines stack away from it.
        if (verticalAlign == VerticalAlign.Bottom)
        {
            for (int i = lines.Length - 1; i >= 0; i--)
            {
                var line = lines[i];
                MeasureText(line, fontFamily, fontSize, fontWeight);
                _writer.WriteArrow(position, line, fill, fontFamily, fontSize, fontWeight, rotate, horizontalAlign, verticalAlign);
                position -= lineOffset;
            }

            return;
        }

        // Any other alignment puts the first line at the anchor and moves each later line one step
        // along lineOffset. The alignment is passed to the writer for each line.
        foreach (var line in lines)
        {
            MeasureText(line, fontFamily, fontSize, fontWeight);
            _writer.WriteArrow(position, line, fill, fontFamily, fontSize, fontWeight, rotate, horizontalAlign, verticalAlign);
            position += lineOffset;
        }
    }

    public void Clear()
    {
        _writer.Flush();
    }

    public override LabelStyle MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
    {
        // An empty string measures as LabelStyle.Empty and is never passed to the measurer.
        if (string.IsNullOrEmpty(text))
        {
            return LabelStyle.Empty;
        }

        return GetTextMeasurer().MeasureText(text, fontFamily, fontSize, fontWeight);
    }

    public override void ApplyStyle(ImageFile image, double srcX, double srcY, double srcWidth, double srcHeight, double destX, double destY, double destWidth, double destHeight, double opacity, bool interpolate)
    {
        _writer.WriteImage(srcX, srcY, srcWidth, srcHeight, destX, destY, destWidth, destHeight, image);
    }

    /// <summary>
    /// The writer is disposed only on an explicit Dispose. The flag is set either way, so a second
    /// call does nothing.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                _writer.Dispose();
            }
        }

        _disposed = true;
    }
}
