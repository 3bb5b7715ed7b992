/*
 * Draws polylines, segments, images, rectangles, ellipses, markers and text on a RenderContext.
 * The clip-aware methods first ask CanDraw(clip). When it returns true they draw the whole
 * primitive in one call and then call ResetClip; otherwise they trim the geometry to the clip
 * themselves before drawing. Polylines are thinned by DecimatePoints, segments are trimmed by
 * SegmentFilter and polygons by PolygonClipper. Markers are sorted by AddMarkerGeometry into
 * ellipse, rectangle, polygon and line lists, so each kind reaches the context in a single batched
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
internal static class DrawingExtensions
{
    #region Static Fields and Constants

    /// <summary>
    /// Tan30 is about 0.577 and Sec30 (1 / cos 30°, from sqrt(1 + tan²)) is about 1.155; both scale
    /// the triangle and diamond marker vertices.
    /// </summary>
    private static readonly double Tan30 = Math.Tan(30.0 * Math.PI / 180.0);
    private static readonly double Sec30 = Math.Sqrt(1.0 + Tan30 * Tan30);
    /// <summary>
    /// Tan45 is 1 up to rounding, so the cross arms reach radius along each axis.
    /// </summary>
    private static readonly double Tan45 = Math.Tan(45.0 * Math.PI / 180.0);

    #endregion

    #region Extension Methods

    /// <summary>
    /// Draws a thinned polyline. The caller's buffer is reused when given, and the callback
    /// receives the full input on both paths. Off the fast path, the line is split into separate
    /// runs wherever it leaves the clip, so no stroke joins an exit point to a later re-entry
    /// point.
    /// </summary>
    public static void DrawSimplifiedPolyline(this RenderContext context, Bounds clip, IList<Point2D> points, double minDistanceSquared, ArgbColor color, double thickness, double[] dashes, Alignment3 join, bool aliased, List<Point2D> buffer, Action<IList<Point2D>> onRendered)
    {
        // The parameters are bundled into one object so that the flush lambda below reads the
        // current Output list and drawing settings through a single capture.
        var state = new PolylineState
        {
            Output = buffer,
            Target = context,
            Origin = color,
            Step = thickness,
            Dashes = dashes,
            Pattern = join,
            Closed = aliased,
            OnComplete = onRendered,
        };

        var count = points.Count;
        if (count == 0)
        {
            return;
        }

        // The buffer is emptied and sized to the input count, because at most one or two points
        // per input segment are added to it.
        if (state.Output != null)
        {
            state.Output.Clear();
            state.Output.Capacity = count;
        }
        else
        {
            state.Output = new List<Point2D>(count);
        }

        // Fast path: the whole decimated line is drawn in one call, then the buffer is refilled
        // with the untouched input points before the callback runs.
        if (state.Target.CanDraw(clip))
        {
            DecimatePoints(points, minDistanceSquared, state.Output);

            state.Target.DrawPoints(state.Output, state.Origin, state.Step, state.Dashes, state.Pattern, state.Closed);
            state.Target.ResetClip();

            if (state.Output != null)
            {
                state.Output.Clear();
                state.Output.AddRange(points);
            }

            state.OnComplete?.Invoke(state.Output);

            return;
        }

        // Each call draws whatever run has collected in Output; the callers clear or end the run
        // afterwards.
        var flush = new Action(() =>
            {
                state.Target.DrawPoints(state.Output, state.Origin, state.Step, state.Dashes, state.Pattern, state.Closed);
            });

        var filter = new SegmentFilter(clip);

        // A lone point has no segments for the loop, so it is kept only if it lies inside the clip
        // and is drawn by the final flush.
        if (count == 1 && filter.IsInside(points[0]))
        {
            state.Output.Add(points[0]);
        }

        // lastIndex is the input index of the last kept point; distances are measured from that
        // original, unclipped point.
        var lastIndex = 0;
        for (var i = 1; i < count; i++)
        {
            var start = points[i - 1];
            var end = points[i];
            // ClipSegment may move start and end onto the clip border; segments it rejects add
            // nothing.
            if (filter.ClipSegment(ref start, ref end))
            {
                double dx = end.X() - points[lastIndex].X();
                double dy = end.Y() - points[lastIndex].Y();
                // The clipped end is kept when it is farther than the threshold from the last kept
                // point, when the run is empty, or when this is the final segment. For example,
                // with threshold 4, a last kept point (0,0) and an end (1,1), the squared distance
                // is 2, so the end is skipped unless one of the other cases holds.
                if ((dx * dx) + (dy * dy) > minDistanceSquared || state.Output.Count == 0 || i == count - 1)
                {
                    // The start is added when clipping moved it off the last kept point (a
                    // re-entry from outside) or when it opens a new run.
                    if (start.X() != points[lastIndex].X() || start.Y() != points[lastIndex].Y() || state.Output.Count == 0)
                    {
                        state.Output.Add(new Point2D(start.X(), start.Y()));
                    }

                    state.Output.Add(new Point2D(end.X(), end.Y()));
                    lastIndex = i;
                }

                // Once the original point lies outside the clip, the run ends here: it is drawn
                // and cleared, so the next visible segment starts a fresh run.
                if (!filter.IsInside(points[i]) && state.Output.Count != 0)
                {
                    flush.Invoke();
                    state.Output.Clear();
                }
            }
        }

        // Draws the last run, which ended inside the clip.
        if (state.Output.Count > 0)
        {
            flush.Invoke();
        }

        // As on the path above, the callback sees the full input.
        state.OnComplete?.Invoke(points);
    }

    /// <summary>
    /// Treats points as consecutive pairs (0–1, 2–3, …), each an independent segment. Off the fast
    /// path, each pair is trimmed to the clip on its own, pairs rejected by ClipSegment are
    /// dropped, and all survivors are drawn in one call.
    /// </summary>
    public static void DrawFilteredSegments(this RenderContext context, Bounds clip, IList<Point2D> points, ArgbColor color, double thickness, double[] dashes, Alignment3 join, bool aliased)
    {
        if (context.CanDraw(clip))
        {
            context.DrawSegments(points, color, thickness, dashes, join, aliased);
            context.ResetClip();
            return;
        }

        var filter = new SegmentFilter(clip);
        var segments = new List<Point2D>(points.Count);

        // The i + 1 < Count test means a trailing unpaired point is ignored.
        for (var i = 0; i + 1 < points.Count; i += 2)
        {
            var start = points[i];
            var end = points[i + 1];
            if (filter.ClipSegment(ref start, ref end))
            {
                segments.Add(start);
                segments.Add(end);
            }
        }

        context.DrawSegments(segments, color, thickness, dashes, join, aliased);
    }

    /// <summary>
    /// Maps the whole image, from pixel (0,0) to its full width and height, onto the destination
    /// rectangle.
    /// </summary>
    public static void DrawTiledImage(this RenderContext context, ImageFile image, double x, double y, double width, double height, double opacity, bool interpolate)
    {
        context.ApplyStyle(image, 0, 0, image.GetWidth(), image.GetHeight(), x, y, width, height, opacity, interpolate);
    }

    /// <summary>
    /// Draws only the part of an image whose destination rectangle overlaps the clip. The source
    /// rectangle is cut to whole pixels, and the destination is recomputed from that cut so the
    /// picture is not stretched.
    /// </summary>
    public static void DrawClippedTiles(this RenderContext context, Bounds clip, ImageFile image, double x, double y, double width, double height, double opacity, bool interpolate)
    {
        // Here y is the bottom edge and y + height the top edge, matching the Bottom/Top order of
        // the clip.
        if (x > clip.Right() ||
            x + width < clip.Left() ||
            y > clip.Top() ||
            y + height < clip.Bottom())
        {
            return;
        }

        if (context.CanDraw(clip))
        {
            context.DrawTiledImage(image, x, y, width, height, opacity, interpolate);
            context.ResetClip();
            return;
        }

        // Each fraction is the position of a clip edge within the destination rectangle (0 = its
        // left or bottom, 1 = its right or top); values outside 0..1 mean that clip edge lies
        // beyond the image.
        double leftFraction = (clip.Left() - x) / width;
        double rightFraction = (clip.Right() - x) / width;
        double bottomFraction = (clip.Bottom() - y) / height;
        double topFraction = (clip.Top() - y) / height;
        double srcX = leftFraction < 0.0 ? 0.0 : leftFraction * image.GetWidth();
        double srcY = bottomFraction < 0.0 ? 0.0 : bottomFraction * image.GetHeight();

        // Source origins are rounded up to whole pixels. Example: a 100-pixel-wide image drawn at
        // x 0 with width 200 and a clip from 50 to 150 gives leftFraction 0.25, so srcX is 25;
        // rightFraction is 0.75, so srcWidth is 75 - 25 = 50.
        srcX = (int)Math.Ceiling(srcX);
        srcY = (int)Math.Ceiling(srcY);

        // A clip edge past the image's far side keeps the image's full remaining extent; otherwise
        // the extent runs to the clip edge and is truncated to whole pixels.
        double srcWidth = rightFraction > 1.0 ? image.GetWidth() - srcX : rightFraction * image.GetWidth() - srcX;
        double srcHeight = topFraction > 1.0 ? image.GetHeight() - srcY : topFraction * image.GetHeight() - srcY;

        srcWidth = (int)srcWidth;
        srcHeight = (int)srcHeight;

        // Nothing is drawn when the visible part is less than one source pixel wide or high.
        if ((int)srcWidth <= 0 || (int)srcHeight <= 0)
        {
            return;
        }

        // Continuing the example: destX = 0 + 25 / 100 * 200 = 50 and destWidth = 200 * 50 / 100 =
        // 100, which exactly covers the clip.
        double destX = leftFraction < 0.0 ? x : x + srcX / image.GetWidth() * width;
        double destY = bottomFraction < 0.0 ? y : y + srcY / image.GetHeight() * height;
        double destWidth = width * srcWidth / image.GetWidth();
        double destHeight = height * srcHeight / image.GetHeight();

        context.ApplyStyle(image, srcX, srcY, srcWidth, srcHeight, destX, destY, destWidth, destHeight, opacity, interpolate);
    }

    /// <summary>
    /// Draws a decimated polygon with fill and stroke; Alignment.None draws nothing, and other
    /// styles become a dash array through DashPatterns.
    /// </summary>
    public static void DrawPolylineShape(this RenderContext context, Bounds clip, IList<Point2D> points, double minDistanceSquared, ArgbColor fill, ArgbColor stroke, double thickness, Alignment lineStyle, Alignment3 join, bool aliased)
    {
        if (lineStyle == Alignment.None)
        {
            return;
        }

        var decimated = new List<Point2D>();
        // DecimatePoints reads points[0], so callers must pass at least one point.
        DecimatePoints(points, minDistanceSquared, decimated);

        if (context.CanDraw(clip))
        {
            context.DrawPointGroups(decimated, fill, stroke, thickness, DashPatterns.GetDashArray(lineStyle), join, aliased);
            context.ResetClip();
            return;
        }

        // Off the fast path, the polygon itself is clipped, so fill and outline stop at the clip
        // border.
        var clipped = PolygonClipper.ClipPolygon(clip, decimated);
        context.DrawPointGroups(clipped, fill, stroke, thickness, DashPatterns.GetDashArray(lineStyle), join, aliased);
    }

    /// <summary>
    /// Draws a rectangle trimmed to the clip, or nothing when ClipRectangle finds no overlap.
    /// </summary>
    public static void DrawClippedRect(this RenderContext context, Bounds clip, Bounds rect, ArgbColor fill, ArgbColor stroke, double thickness)
    {
        if (context.CanDraw(clip))
        {
            context.DrawRectangle(rect, fill, stroke, thickness);
            context.ResetClip();
            return;
        }

        var clipped = ClipRectangle(rect, clip);
        if (!clipped.HasValue)
        {
            return;
        }

        context.DrawRectangle(clipped.Value, fill, stroke, thickness);
    }

    /// <summary>
    /// Like DrawClippedRect, but draws through DrawRectangleOutline as a closed four-corner point
    /// group.
    /// </summary>
    public static void DrawIntersectedRect(this RenderContext context, Bounds clip, Bounds rect, ArgbColor fill, ArgbColor stroke, double thickness)
    {
        if (context.CanDraw(clip))
        {
            context.DrawRectangleOutline(rect, fill, stroke, thickness);
            context.ResetClip();
            return;
        }

        var clipped = ClipRectangle(rect, clip);
        if (!clipped.HasValue)
        {
            return;
        }

        context.DrawRectangleOutline(clipped.Value, fill, stroke, thickness);
    }

    /// <summary>
    /// Off the fast path, the ellipse inscribed in rect is approximated by sampled points and drawn
    /// as a clipped polygon.
    /// </summary>
    public static void DrawEllipsePoints(this RenderContext context, Bounds clip, Bounds rect, ArgbColor fill, ArgbColor stroke, double thickness, int segments)
    {
        if (context.CanDraw(clip))
        {
            context.DrawShape(rect, fill, stroke, thickness);
            context.ResetClip();
            return;
        }

        var points = new Point2D[segments];

        var centerX = (rect.Left() + rect.Right()) / 2.0;
        var centerY = (rect.Bottom() + rect.Top()) / 2.0;
        var radiusX = (rect.Right() - rect.Left()) / 2.0;
        var radiusY = (rect.Top() - rect.Bottom()) / 2.0;

        for (var i = 0; i < segments; i++)
        {
            // The step is 2π / (segments - 1), so the last sample lands at 2π on top of the first
            // and closes the outline; segments 5 gives angles 0, π/2, π, 3π/2, 2π.
            var angle = 2.0 * Math.PI * i / (segments - 1);
            points[i] = new Point2D(centerX + radiusX * Math.Cos(angle), centerY + radiusY * Math.Sin(angle));
        }

        // A threshold of 4 drops samples within 2 units of the last kept one; the style is solid
        // with mitred joins.
        context.DrawPolylineShape(clip, points, 4.0, fill, stroke, thickness, Alignment.Solid, Alignment3.Miter, false);
    }

    /// <summary>
    /// Off the fast path, the label is drawn in full or not at all, depending only on whether its
    /// anchor point lies in the clip; text extending past the clip is not cut.
    /// </summary>
    public static void DrawLabel(this RenderContext context, Bounds clip, Point2D point, string text, ArgbColor color, string font, double fontSize, double fontWeight, double rotation, HorizontalAlign horizontalAlign, VerticalAlign verticalAlign, LabelStyle? maxSize)
    {
        if (context.CanDraw(clip))
        {
            context.DrawText(point, text, color, font, fontSize, fontWeight, rotation, horizontalAlign, verticalAlign, maxSize);
            context.ResetClip();
            return;
        }

        if (clip.Contains(point.X(), point.Y()))
        {
            context.DrawText(point, text, color, font, fontSize, fontWeight, rotation, horizontalAlign, verticalAlign, maxSize);
        }
    }

    /// <summary>
    /// Same rule as DrawLabel, but the drawing goes through LabelRenderer.DrawText instead of the
    /// context's own DrawText.
    /// </summary>
    public static void DrawLabelIfInside(this RenderContext context, Bounds clip, Point2D point, string text, ArgbColor color, string font, double fontSize, double fontWeight, double rotation, HorizontalAlign horizontalAlign, VerticalAlign verticalAlign, LabelStyle? maxSize)
    {
        if (context.CanDraw(clip))
        {
            LabelRenderer.DrawText(context, point, text, color, font, fontSize, fontWeight, rotation, horizontalAlign, verticalAlign, maxSize);
            context.ResetClip();
            return;
        }

        if (clip.Contains(point.X(), point.Y()))
        {
            LabelRenderer.DrawText(context, point, text, color, font, fontSize, fontWeight, rotation, horizontalAlign, verticalAlign, maxSize);
        }
    }

    /// <summary>
    /// Splits the text on a separator taken from StringTable and stacks the pieces downward from
    /// the anchor, each left/top aligned and unrotated.
    /// </summary>
    public static void DrawMultilineText(this RenderContext context, Point2D point, string text, ArgbColor color, string font, double fontSize, double fontWeight, double lineHeight)
    {
        var lines = text.Split(new[] { StringTable.Lookup(1354043202) }, StringSplitOptions.None);

        for (var i = 0; i < lines.Length; i++)
        {
            // Line i is drawn at y + i * lineHeight; with lineHeight 12 the third line sits 24
            // units below the first.
            context.DrawText(new Point2D(point.X(), point.Y() + (i * lineHeight)), lines[i], color, null, fontSize, fontWeight, 0.0, HorizontalAlign.Left, VerticalAlign.Top, null);
        }
    }

    /// <summary>
    /// Draws one two-point line with the colour, width, dash samples and options read from config;
    /// a null config draws nothing.
    /// </summary>
    public static void DrawLineSegment(this RenderContext context, double x0, double y0, double x1, double y1, SourceConfig config, bool aliased)
    {
        if (config == null)
        {
            return;
        }

        context.DrawPoints(
        new[]
        {
            new Point2D(x0, y0),
            new Point2D(x1, y1),
        }, config.Source(), config.Scale(), config.ResolveSamples(), config.Options(), aliased);
    }

    /// <summary>
    /// Passes the points straight to DrawSegments using config's settings, so they are read as
    /// pairs; a null config draws nothing.
    /// </summary>
    public static void DrawPolylineWithInsets(this RenderContext context, IList<Point2D> points, SourceConfig config, bool aliased)
    {
        if (config == null)
        {
            return;
        }

        context.DrawSegments(points, config.Source(), config.Scale(), config.ResolveSamples(), config.Options(), aliased);
    }

    /// <summary>
    /// Draws one marker through DrawMarkers, with a one-element size list and resolution 0, which
    /// turns binning off.
    /// </summary>
    public static void DrawMarker(this RenderContext context, Bounds clip, Point2D point, LabelPosition2 type, IList<Point2D> outline, double size, ArgbColor fill, ArgbColor stroke, double thickness)
    {
        context.DrawMarkers(clip, new[] { point }, type, outline, new[] { size }, fill, stroke, thickness, 0, default(Point2D));
    }

    /// <summary>
    /// Every marker gets the same size, because the one-element size list makes sizeIndex fall back
    /// to 0 beyond the first point.
    /// </summary>
    public static void DrawMarkersAt(this RenderContext context, IList<Point2D> points, Bounds clip, LabelPosition2 type, IList<Point2D> outline, double size, ArgbColor fill, ArgbColor stroke, double thickness, int resolution, Point2D binOffset)
    {
        context.DrawMarkers(clip, points, type, outline, new[] { size }, fill, stroke, thickness, resolution, binOffset);
    }

    /// <summary>
    /// Draws a marker at each point inside the clip, edges included. With resolution above 1, only
    /// the first point in each resolution-sized grid cell is drawn. The geometry is batched per
    /// shape kind.
    /// </summary>
    public static void DrawMarkers(this RenderContext context, Bounds clip, IList<Point2D> points, LabelPosition2 type, IList<Point2D> outline, IList<double> sizes, ArgbColor fill, ArgbColor stroke, double thickness, int resolution, Point2D binOffset)
    {
        if (type == LabelPosition2.None)
        {
            return;
        }

        var count = points.Count;
        var ellipses = new List<Bounds>(count);
        var rectangles = new List<Bounds>(count);
        var polygons = new List<IList<Point2D>>(count);
        var lines = new List<Point2D>(count);

        var index = 0;
        // Records which grid cells already hold a marker; only the keys are used.
        var bins = new Dictionary<uint, bool>();

        var left = clip.Left();
        var right = clip.Right();
        var bottom = clip.Bottom();
        var top = clip.Top();

        foreach (var point in points)
        {
            if (resolution > 1)
            {
                var binX = (int)((point.X() - binOffset.X()) / resolution);
                var binY = (int)((point.Y() - binOffset.Y()) / resolution);
                // The cell key packs binX into the high 16 bits and binY into the low ones.
                // Example: point (25,7), offset (0,0) and resolution 10 give binX 2, binY 0, so
                // the key is 131072.
                var key = (uint)((binX << 16) + binY);

                if (bins.ContainsKey(key))
                {
                    // index still advances for skipped points, so later points keep their
                    // positions in sizes.
                    index++;
                    continue;
                }

                bins.Add(key, true);
            }

            if (!(point.x < left || point.x > right || point.y < bottom || point.y > top))
            {
                // When sizes is shorter than points, sizes[0] is used for the rest.
                var sizeIndex = index < sizes.Count ? index : 0;
                AddMarkerGeometry(point, type, outline, sizes[sizeIndex], ellipses, rectangles, polygons, lines);
            }

            index++;
        }

        // Each non-empty list is drawn in one call; fill applies to ellipses, rectangles and
        // polygons, while line markers use only the stroke.
        if (ellipses.Count > 0)
        {
            context.DrawShapes(ellipses, fill, stroke, thickness);
        }

        if (rectangles.Count > 0)
        {
            context.DrawRectangles(rectangles, fill, stroke, thickness);
        }

        if (polygons.Count > 0)
        {
            context.DrawPointGroups(polygons, fill, stroke, thickness, null, Alignment3.Miter, false);
        }

        if (lines.Count > 0)
        {
            context.DrawSegments(lines, stroke, thickness, null, Alignment3.Miter, false);
        }
    }

    /// <summary>
    /// Passes the corners as one group, counter-clockwise from bottom-left, with the final flag
    /// true.
    /// </summary>
    public static void DrawRectangleOutline(this RenderContext context, Bounds rect, ArgbColor fill, ArgbColor stroke, double thickness)
    {
        var bottomLeft = new Point2D(rect.Left(), rect.Bottom());
        var bottomRight = new Point2D(rect.Right(), rect.Bottom());
        var topRight = new Point2D(rect.Right(), rect.Top());
        var topLeft = new Point2D(rect.Left(), rect.Top());
        context.DrawPointGroups(new[] { bottomLeft, bottomRight, topRight, topLeft }, fill, stroke, thickness, null, Alignment3.Miter, true);
    }

    /// <summary>
    ///    Draws a circle.
    /// </summary>
    /// <param name="context">The canvas.</param>
    /// <param name="x">X coordinate of the center.</param>
    /// <param name="y">Y coordinate of the center.</param>
    /// <param name="radius">Radius of the circle.</param>
    /// <param name="fill">Fill colour.</param>
    /// <param name="stroke">Colour of the outline.</param>
    /// <param name="thickness">Thickness of the outline.</param>
    public static void DrawSquareAt(this RenderContext context, double x, double y, double radius, ArgbColor fill, ArgbColor stroke, double thickness)
    {
        // The bounds start at (x - radius, y - radius) with side 2 * radius, centred on (x, y);
        // radius 3 at (10,10) spans 7 to 13 on both axes.
        context.DrawShape(new Bounds(x - radius, y - radius, radius * 2, radius * 2), fill, stroke, thickness);
    }

    /// <summary>
    ///    Draws a circle.
    /// </summary>
    /// <param name="context">The canvas.</param>
    /// <param name="centre">Coordinates of the center.</param>
    /// <param name="radius">Radius of the circle.</param>
    /// <param name="fill">Fill colour.</param>
    /// <param name="stroke">Colour of the outline.</param>
    /// <param name="thickness">Thickness of the outline.</param>
    public static void DrawPointAt(this RenderContext context, Point2D centre, double radius, ArgbColor fill, ArgbColor stroke, double thickness)
    {
        context.DrawSquareAt(centre.X(), centre.Y(), radius, fill, stroke, thickness);
    }

    /// <summary>
    /// Fill only: a transparent stroke with zero thickness.
    /// </summary>
    public static void DrawPointAtDefault(this RenderContext context, Point2D centre, double radius, ArgbColor fill)
    {
        context.DrawSquareAt(centre.X(), centre.Y(), radius, fill, NamedColors.Transparent, 0.0);
    }

    public static void DrawBorder(this RenderContext context, Bounds rect, ArgbColor fill)
    {
        context.DrawRectangle(rect, fill, NamedColors.Transparent, 0.0);
    }

    /// <summary>
    /// Draws a filled rectangle with a separate stroke width per edge: bottom uses MinY, right
    /// MaxX, top MaxY and left MinX.
    /// </summary>
    public static void DrawEdgeBorder(this RenderContext context, Bounds rect, ArgbColor fill, ArgbColor stroke, BoundingBox2 thickness)
    {
        var minX = thickness.GetMinX();
        // When all four widths are equal, a single outline is drawn instead of four separate
        // edges.
        if (minX.Equals(thickness.GetMaxX()) &&
            minX.Equals(thickness.GetMinY()) &&
            minX.Equals(thickness.GetMaxY()))
        {
            context.DrawRectangleOutline(rect, fill, stroke, thickness.GetMinX());
            return;
        }

        var bottomLeft = new Point2D(rect.Left(), rect.Bottom());
        var bottomRight = new Point2D(rect.Right(), rect.Bottom());
        var topRight = new Point2D(rect.Right(), rect.Top());
        var topLeft = new Point2D(rect.Left(), rect.Top());
        // The fill goes first with no stroke, so the edges drawn next lie on top of it.
        context.DrawPointGroups(new[] { bottomLeft, bottomRight, topRight, topLeft }, fill, NamedColors.Transparent, 0.0, null, Alignment3.Miter, true);
        context.DrawPoints(new[] { bottomLeft, bottomRight }, stroke, thickness.GetMinY(), null, Alignment3.Miter, true);
        context.DrawPoints(new[] { bottomRight, topRight }, stroke, thickness.GetMaxX(), null, Alignment3.Miter, true);
        context.DrawPoints(new[] { topRight, topLeft }, stroke, thickness.GetMaxY(), null, Alignment3.Miter, true);
        context.DrawPoints(new[] { topLeft, bottomLeft }, stroke, thickness.GetMinX(), null, Alignment3.Miter, true);
    }

    /// <summary>
    /// Returns the width and height of the box that holds the measured text after rotation by
    /// angle.
    /// </summary>
    public static LabelStyle MeasureText(this RenderContext context, string text, string font, double fontSize, double fontWeight, double angle)
    {
        var size = context.MeasureText(text, font, fontSize, fontWeight);
        var rotated = RotateSize(size, angle);
        return rotated;
    }

    #endregion

    #region Static Methods

    /// <summary>
    /// Appends the geometry of one marker, centred on point, to the list for its kind. Star markers
    /// fall into both the plus case and the cross case, giving four segments (eight points); types
    /// not listed add nothing.
    /// </summary>
    private static void AddMarkerGeometry(Point2D point, LabelPosition2 type, IEnumerable<Point2D> outline, double size, IList<Bounds> ellipses, IList<Bounds> rectangles, IList<IList<Point2D>> polygons, IList<Point2D> lines)
    {
        var marker = new MarkerContext
        {
            Center = point,
            Radius = size,
        };

        if (type == LabelPosition2.Custom)
        {
            if (outline == null)
            {
                // A custom marker needs an outline; without one, an ArgumentNullException is
                // thrown.
                throw new ArgumentNullException(StringTable.Lookup(1354099737), StringTable.Lookup(1354099724));
            }

            // Outline points are offsets from the centre, so each one is shifted by it.
            var custom = outline.Select(p => new Point2D(marker.Center.x + p.x, marker.Center.y + p.y)).ToList();
            polygons.Add(custom);
            return;
        }

        switch (type)
        {
            case LabelPosition2.Circle:
                ellipses.Add(new Bounds(marker.Center.x - marker.Radius, marker.Center.y - marker.Radius, marker.Radius * 2, marker.Radius * 2));
                break;
            case LabelPosition2.Square:
                rectangles.Add(new Bounds(marker.Center.x - marker.Radius, marker.Center.y - marker.Radius, marker.Radius * 2, marker.Radius * 2));
                break;
            case LabelPosition2.Diamond:
                // The vertices lie Sec30 * radius from the centre along each axis, about 11.55 for
                // radius 10.
                polygons.Add(new Point2D[]
                {
                        new Point2D(marker.Center.x, marker.Center.y - Sec30 * marker.Radius),
                        new Point2D(marker.Center.x + Sec30 * marker.Radius, marker.Center.y),
                        new Point2D(marker.Center.x, marker.Center.y + Sec30 * marker.Radius),
                        new Point2D(marker.Center.x - Sec30 * marker.Radius, marker.Center.y),
                });
                break;
            case LabelPosition2.Triangle:
                // For radius 10 at (0,0), the vertices are (-10, 5.77), (10, 5.77) and (0,
                // -11.55).
                polygons.Add(new[]
                {
                        new Point2D(marker.Center.x - marker.Radius, marker.Center.y + Tan30 * marker.Radius),
                        new Point2D(marker.Center.x + marker.Radius, marker.Center.y + Tan30 * marker.Radius),
                        new Point2D(marker.Center.x, marker.Center.y - Sec30 * marker.Radius),
                });
                break;
            // Lines holds pairs of points, one pair per segment: horizontal first, then vertical.
            case LabelPosition2.Plus:
            case LabelPosition2.Star:
                lines.Add(new Point2D(marker.Center.x - marker.Radius, marker.Center.y));
                lines.Add(new Point2D(marker.Center.x + marker.Radius, marker.Center.y));
                lines.Add(new Point2D(marker.Center.x, marker.Center.y - marker.Radius));
                lines.Add(new Point2D(marker.Center.x, marker.Center.y + marker.Radius));
                break;
        }

        // The diagonal arms are added outside the switch so that Star gets them as well as the
        // plus arms.
        if (type == LabelPosition2.Cross || type == LabelPosition2.Star)
        {
            lines.Add(new Point2D(marker.Center.x - (marker.Radius * Tan45), marker.Center.y - (marker.Radius * Tan45)));
            lines.Add(new Point2D(marker.Center.x + (marker.Radius * Tan45), marker.Center.y + (marker.Radius * Tan45)));
            lines.Add(new Point2D(marker.Center.x - (marker.Radius * Tan45), marker.Center.y + (marker.Radius * Tan45)));
            lines.Add(new Point2D(marker.Center.x + (marker.Radius * Tan45), marker.Center.y - (marker.Radius * Tan45)));
        }
    }

    /// <summary>
    /// Returns rect cut to clip, or null when the two are disjoint. Example: left 0 and width 100
    /// against a clip from 20 to 80 give width 80 after the right trim, then width 60 and left 20.
    /// </summary>
    private static Bounds? ClipRectangle(Bounds rect, Bounds clip)
    {
        if (rect.Right() < clip.Left())
        {
            return null;
        }

        if (rect.Left() > clip.Right())
        {
            return null;
        }

        if (rect.Bottom() > clip.Top())
        {
            return null;
        }

        if (rect.Top() < clip.Bottom())
        {
            return null;
        }

        var width = rect.Width();
        var left = rect.Left();
        var bottom = rect.Bottom();
        var height = rect.Height();

        if (left + width > clip.Right())
        {
            width = clip.Right() - left;
        }

        // The left side is trimmed after the right side, so the width keeps the right trim.
        if (left < clip.Left())
        {
            width = left + width - clip.Left();
            left = clip.Left();
        }

        // Trimming the bottom sets the height to run from the clip bottom up to the rectangle's
        // own top; the top trim that follows can shorten it further.
        if (bottom < clip.Bottom())
        {
            height = rect.Top() - clip.Bottom();
            bottom = clip.Bottom();
        }

        if (bottom + height > clip.Top())
        {
            height = clip.Top() - bottom;
        }

        // This tests the width and height of the original rect, not the trimmed values.
        if (rect.Width() <= 0 || rect.Height() <= 0)
        {
            return null;
        }

        return new Bounds(left, bottom, width, height);
    }

    /// <summary>
    /// Only the size of the rotated bounds is kept; the centre/middle alignment affects their
    /// position, which is discarded.
    /// </summary>
    private static LabelStyle RotateSize(LabelStyle size, double angle)
    {
        var bounds = TextMeasurer.GetRotatedBounds(size, angle, HorizontalAlign.Center, VerticalAlign.Middle);
        return new LabelStyle(bounds.Width(), bounds.Height());
    }

    /// <summary>
    /// Appends to result without clearing it. The first and last points are always kept; any other
    /// point is kept only when its squared distance from the last kept point exceeds
    /// minDistanceSquared.
    /// </summary>
    private static void DecimatePoints(IList<Point2D> points, double minDistanceSquared, List<Point2D> result)
    {
        result.Add(points[0]);

        var lastIndex = 0;
        var count = points.Count;
        for (var i = 1; i < count; i++)
        {
            var point = points[i];
            var dx = point.X() - points[lastIndex].X();
            var dy = point.Y() - points[lastIndex].Y();
            // Example with threshold 4: (0,0), (1,0), (3,0), (4,0) keeps (0,0), drops (1,0)
            // (distance² 1), keeps (3,0) (distance² 9) and keeps (4,0) as the last point.
            if ((dx * dx) + (dy * dy) > minDistanceSquared || i == count - 1)
            {
                result.Add(new Point2D(point.X(), point.Y()));
                lastIndex = i;
            }
        }
    }

    #endregion

    /// <summary>
    /// Holds the centre and radius of one marker while AddMarkerGeometry builds its shape.
    /// </summary>
    private sealed class MarkerContext
    {
        public Point2D Center;
        public double Radius;
    }

    /// <summary>
    /// Holds the output buffer, target context, stroke settings and callback of one
    /// DrawSimplifiedPolyline call.
    /// </summary>
    private sealed class PolylineState
    {
        public List<Point2D> Output;
        public RenderContext Target;
        public ArgbColor Origin;
        public double Step;
        public double[] Dashes;
        public Alignment3 Pattern;
        public bool Closed;
        public Action<IList<Point2D>> OnComplete;
    }
}
