/*
 * Draws each data point as a vertical high-to-low line split around a rectangle spanning open and
 * close, with optional horizontal caps at the high and low ends. WriteWith draws a matching
 * miniature of the same shape inside a legend box. Write converts values to screen points and
 * skips invalid points and those not strictly inside the x-axis range. Every shape is clipped to
 * the segment from CreateSegment. Line color and style come from ResolvedAxis(), Mode() and
 * Scale(), and the body fill depends on whether close exceeds open.
 */
using System;

internal sealed class BoxPlotSeries : SeriesChart
{
    public BoxPlotSeries()
    {
        BarWidth = 10d;
        FillColor = NamedColors.NearTransparentBlack;
        PositiveColor = NamedColors.Transparent;
        WhiskerColor = NamedColors.Transparent;
        LineWidth = 1d;
    }

    public double BarWidth { get; set; }

    public ArgbColor FillColor { get; set; }

    public ArgbColor PositiveColor { get; set; }

    public ArgbColor WhiskerColor { get; set; }

    public double LineWidth { get; set; }

    public ArgbColor BodyColor
    {
        get { return FillColor.ReplaceIfWhite(ResolvedAxis()); }
    }

    /// <summary>
    /// Swapped axes are rejected with an exception, and an empty series returns before the axes are
    /// validated.
    /// </summary>
    public override void Write(RenderContext rc)
    {
        if (IsSwapped())
        {
            throw new Exception(StringTable.Lookup(1353978691));
        }

        if (Items().Count == 0)
        {
            return;
        }

        ValidateAxes();
        Bounds clip = CreateSegment();
        double[] dashArray = DashPatterns.GetDashArray(Mode());
        ArgbColor lineColor = ResolveOrDefault(ResolvedAxis(), -1);
        ArgbColor whiskerColor = ResolveOrDefault(WhiskerColor, -1);

        // With a non-positive Scale() or a Mode() of None nothing is drawn, not even the bodies.
        if (Scale() <= 0d || Mode() == Alignment.None)
        {
            return;
        }

        foreach (DataPoint3 point in Items())
        {
            if (!IsValidPoint(point, XAxis(), YAxis()))
            {
                continue;
            }

            // Points lying exactly on the axis limits are skipped too.
            if (point.GetX() <= XAxis().GetActualMinimum() || point.GetX() >= XAxis().GetActualMaximum())
            {
                continue;
            }

            Point2D high = ToScreenPoint(point.GetX(), point.GetHigh());
            Point2D low = ToScreenPoint(point.GetX(), point.GetLow());

            // Without an open or close value only the high-to-low line is drawn, with no body.
            if (double.IsNaN(point.GetOpen()) || double.IsNaN(point.GetClose()))
            {
                DrawingExtensions.DrawSimplifiedPolyline(rc, clip, new[] { low, high }, 0d, lineColor, Scale(), dashArray, Options(), false, null, null);
                continue;
            }

            Point2D open = ToScreenPoint(point.GetX(), point.GetOpen());
            Point2D close = ToScreenPoint(point.GetX(), point.GetClose());
            // bodyBottom takes the larger screen y and bodyTop the smaller, whichever of open and
            // close each comes from, so the rectangle height below is never negative.
            var bodyBottom = new Point2D(open.X(), Math.Max(open.Y(), close.Y()));
            var bodyTop = new Point2D(open.X(), Math.Min(open.Y(), close.Y()));

            // The line is drawn in two pieces, from high to the body top and from the body bottom
            // to low, so it does not cross the body.
            DrawingExtensions.DrawSimplifiedPolyline(rc, clip, new[] { high, bodyTop }, 0d, lineColor, Scale(), dashArray, Options(), true, null, null);
            DrawingExtensions.DrawSimplifiedPolyline(rc, clip, new[] { bodyBottom, low }, 0d, lineColor, Scale(), dashArray, Options(), true, null, null);

            if (WhiskerColor.IsVisible() && LineWidth > 0d)
            {
                // Caps extend BarWidth * 0.5 * LineWidth on each side, plus one extra pixel on the
                // left: BarWidth 10 and LineWidth 1 give a cap from x - 6 to x + 5.
                var highLeft = new Point2D(high.X() - BarWidth * 0.5 * LineWidth - 1d, high.Y());
                var highRight = new Point2D(high.X() + BarWidth * 0.5 * LineWidth, high.Y());
                DrawingExtensions.DrawSimplifiedPolyline(rc, clip, new[] { highLeft, highRight }, 0d, whiskerColor, Scale(), dashArray, Options(), true, null, null);

                var lowLeft = new Point2D(low.X() - BarWidth * 0.5 * LineWidth - 1d, low.Y());
                var lowRight = new Point2D(low.X() + BarWidth * 0.5 * LineWidth, low.Y());
                DrawingExtensions.DrawSimplifiedPolyline(rc, clip, new[] { lowLeft, lowRight }, 0d, whiskerColor, Scale(), dashArray, Options(), true, null, null);
            }

            // The body is BarWidth wide and centered on the point's x.
            Point2D corner = open + new Vector2(-BarWidth * 0.5, 0d);
            var body = new Bounds(corner.X(), bodyTop.Y(), BarWidth, bodyBottom.Y() - bodyTop.Y());
            // Close above open fills with BodyColor; close equal to or below open uses
            // PositiveColor.
            ArgbColor fill = point.GetClose() > point.GetOpen() ? ResolveChain(BodyColor, -1) : ResolveChain(PositiveColor, -1);
            DrawingExtensions.DrawIntersectedRect(rc, clip, body, fill, lineColor, Scale());
        }
    }

    /// <summary>
    /// Draws the legend symbol at the horizontal middle of legendBox: a full-height line, optional
    /// caps at both edges, and a body between 30% and 70% of the height. With bottom 0 and top 20,
    /// yclose is 6 and yopen is 14, so the body is 8 high starting at 6.
    /// </summary>
    public override void WriteWith(RenderContext rc, Bounds legendBox)
    {
        double xmid = (legendBox.Left() + legendBox.Right()) / 2d;
        double yopen = legendBox.Bottom() + (legendBox.Top() - legendBox.Bottom()) * 0.7;
        double yclose = legendBox.Bottom() + (legendBox.Top() - legendBox.Bottom()) * 0.3;
        double[] dashArray = DashPatterns.GetDashArray(Mode());

        if (Scale() > 0d && Mode() != Alignment.None)
        {
            rc.DrawPoints(new[] { new Point2D(xmid, legendBox.Bottom()), new Point2D(xmid, legendBox.Top()) }, ResolveOrDefault(ResolvedAxis(), -1), Scale(), dashArray, Alignment3.Miter, true);

            if (WhiskerColor.IsVisible() && LineWidth > 0d)
            {
                var bottomLeft = new Point2D(xmid - BarWidth * 0.5 * LineWidth - 1d, legendBox.Bottom());
                var bottomRight = new Point2D(xmid + BarWidth * 0.5 * LineWidth, legendBox.Bottom());
                rc.DrawPoints(new[] { bottomLeft, bottomRight }, ResolveOrDefault(WhiskerColor, -1), Scale(), dashArray, Options(), true);

                var topLeft = new Point2D(xmid - BarWidth * 0.5 * LineWidth - 1d, legendBox.Top());
                var topRight = new Point2D(xmid + BarWidth * 0.5 * LineWidth, legendBox.Top());
                rc.DrawPoints(new[] { topLeft, topRight }, ResolveOrDefault(WhiskerColor, -1), Scale(), dashArray, Options(), true);
            }
        }

        // The body is drawn even when Scale() or Mode() suppress the lines.
        DrawingExtensions.DrawRectangleOutline(rc, new Bounds(xmid - BarWidth * 0.5, yclose, BarWidth, yopen - yclose), ResolveChain(BodyColor, -1), ResolveOrDefault(ResolvedAxis(), -1), Scale());
    }
}
