/*
 * Draws each data item as a candle: a filled body spanning open to close at the item's X, plus
 * wicks up to high and down to low. It also draws a small legend symbol and finds the item nearest
 * a screen point for hit testing. Finish must run before Write or FindCandidate, because it
 * computes the minimum X spacing that sizes the bars and bounds the hit range. Write caches the
 * first visible item index, and later searches reuse it as a starting hint.
 */
using System;
using System.Collections.Generic;

internal sealed class BarSeries2 : SeriesChart
{
    /// <summary>
    /// Smallest gap between consecutive item X values, set by Finish; 1.0 when there are fewer than
    /// two items.
    /// </summary>
    private double dx;
    private ArgbColor primaryBrush;
    private ArgbColor secondaryBrush;
    private double barWidth;
    /// <summary>
    /// Search hint stored by Write; FindNearestIndex and FindCandidate reuse it so lookups near the
    /// last visible window start close by.
    /// </summary>
    private int windowStartIndex;

    public BarSeries2()
    {
        this.PrimaryBrush(NamedColors.DarkGreen);
        this.SecondaryBrush(NamedColors.Red);
        // A width of zero or less means "automatic": Write then uses 80% of dx.
        this.BarWidth(0.0);
    }

    public ArgbColor PrimaryBrush()
    {
        ArgbColor result = this.primaryBrush;
        return result;
    }

    public void PrimaryBrush(ArgbColor value)
    {
        this.primaryBrush = value;
    }

    public ArgbColor SecondaryBrush()
    {
        ArgbColor result = this.secondaryBrush;
        return result;
    }

    public void SecondaryBrush(ArgbColor value)
    {
        this.secondaryBrush = value;
    }

    public double BarWidth()
    {
        double result = this.barWidth;
        return result;
    }

    public void BarWidth(double value)
    {
        this.barWidth = value;
    }

    /// <summary>The first item at or after the visible minimum found by the last Write.</summary>
    public int GetWindowStartIndex()
    {
        return this.windowStartIndex;
    }

    public void SetWindowStartIndex(int value)
    {
        this.windowStartIndex = value;
    }

    /// <summary>
    /// A negative hint falls back to the cached window start, so callers can pass -1 to reuse the
    /// index from the last render.
    /// </summary>
    public int FindNearestIndex(double x, int hint)
    {
        if (hint < 0) {
            hint = GetWindowStartIndex();
        }
        List<DataPoint3> list = Items();
        IList<DataPoint3> items = list;
        int result = this.FindWindowStartIndex(items, (DataPoint3 point) => point.GetX(), x, hint);
        return result;
    }
    
    public override void Write(RenderContext rc)
    {
        int count = Items().Count;
        List<DataPoint3> items = Items();
        // Nothing is drawn for an empty series, a non-positive line scale, or an alignment mode of
        // None.
        if (count == 0 || Scale() <= 0.0 || Mode() == Alignment.None)
            return;

        ValidateAxes();
        Bounds clip = CreateSegment();
        double[] dashes = DashPatterns.GetDashArray(Mode());
        // Example: items at X 0, 2, 3 give dx = 1, so the automatic width is 0.8 and each body
        // extends 0.4 either side of its X.
        double width = BarWidth() > 0.0 ? BarWidth() : this.dx * 0.8;
        double halfWidth = 0.5 * width;
        ArgbColor increasingFill = ResolveChain(PrimaryBrush(), -1);
        ArgbColor decreasingFill = ResolveChain(SecondaryBrush(), -1);
        ArgbColor increasingLine = ResolveOrDefault(ColorExtensions.ScaleBrightness(PrimaryBrush(), 0.7), -1);
        ArgbColor decreasingLine = ResolveOrDefault(ColorExtensions.ScaleBrightness(SecondaryBrush(), 0.7), -1);
        double minX = XAxis().GetActualMinimum();
        double maxX = XAxis().GetActualMaximum();
        // Items are assumed sorted by X (Finish enforces this), so the search can start at the
        // visible minimum and the loop below can stop early.
        SetWindowStartIndex(this.FindWindowStartIndex(items, (DataPoint3 point) => point.GetX(), minX, GetWindowStartIndex()));
        for (int i = GetWindowStartIndex(); i < count; i++) {
            DataPoint3 item = items[i];
            // Because X is ascending, the first item past the axis maximum ends the pass; no later
            // item can be visible.
            if (item.GetX() > maxX) {
                return;
            }
            if (IsValidPoint(item, XAxis(), YAxis())) {
                // Only a strictly rising item (close > open) gets the primary colors; a flat item
                // (close == open) is drawn in the secondary colors.
                ArgbColor fill = item.GetClose() > item.GetOpen() ? increasingFill : decreasingFill;
                ArgbColor line = item.GetClose() > item.GetOpen() ? increasingLine : decreasingLine;
                Point2D high = ToScreenPoint(item.GetX(), item.GetHigh());
                Point2D low = ToScreenPoint(item.GetX(), item.GetLow());
                // The body edges are the larger and smaller of open and close, so the wicks join
                // the body on the correct side whether the candle rises or falls.
                Point2D bodyTop = ToScreenPoint(item.GetX(), Math.Max(item.GetOpen(), item.GetClose()));
                Point2D bodyBottom = ToScreenPoint(item.GetX(), Math.Min(item.GetOpen(), item.GetClose()));
                if (Scale() > 0.0 && Mode() != Alignment.None) {
                    DrawingExtensions.DrawSimplifiedPolyline(rc, clip, new Point2D[] { high, bodyTop }, 0.0, line, Scale(), dashes, Options(), true, null, null);
                    DrawingExtensions.DrawSimplifiedPolyline(rc, clip, new Point2D[] { bodyBottom, low }, 0.0, line, Scale(), dashes, Options(), true, null, null);
                }
                Point2D corner1 = ToScreenPoint(item.GetX() - halfWidth, item.GetOpen());
                Point2D corner2 = ToScreenPoint(item.GetX() + halfWidth, item.GetClose());
                // FromCorners orders the corners itself, so the body rectangle is valid whether
                // open is above or below close.
                Bounds body = Bounds.FromCorners(corner1.x, corner1.y, corner2.x, corner2.y);
                DrawingExtensions.DrawIntersectedRect(rc, clip, body, fill, line, Scale());
            }
        }
    }

    /// <summary>
    /// Legend symbol: a vertical line through the full box height at its center, and a body 75% of
    /// the box width covering 30% to 70% of its height.
    /// </summary>
    public override void WriteWith(RenderContext rc, Bounds legendBox)
    {
        double xmid = (legendBox.Left() + legendBox.Right()) / 2.0;
        // Example: a box with bottom 0 and top 10 gives yopen 7 and yclose 3, so the rectangle
        // starts at 3 with height 4.
        double yopen = legendBox.Bottom() + (legendBox.Top() - legendBox.Bottom()) * 0.7;
        double yclose = legendBox.Bottom() + (legendBox.Top() - legendBox.Bottom()) * 0.3;
        double[] dashes = DashPatterns.GetDashArray(Mode());
        double width = legendBox.Width() * 0.75;
        if (Scale() > 0.0) {
            if (Mode() != Alignment.None) {
                rc.DrawPoints(new Point2D[] { new Point2D(xmid, legendBox.Bottom()), new Point2D(xmid, legendBox.Top()) }, ResolveOrDefault(ResolvedAxis(), -1), Scale(), dashes, Alignment3.Miter, true);
            }
        }
        DrawingExtensions.DrawRectangleOutline(rc, new Bounds(xmid - width * 0.5, yclose, width, yopen - yclose), ResolveChain(PrimaryBrush(), -1), ResolveOrDefault(ResolvedAxis(), -1), Scale());
    }
    
    public override HitResult FindCandidate(Point2D point, bool interpolate)
    {
        // No hit is reported without both axes, for an empty series, or when interpolation is
        // requested; candles only snap to existing items.
        if ((XAxis() == null || YAxis() == null) | interpolate || Items().Count == 0)
        {
            HitResult result = null;
            return result;
        }
        var n = Items().Count;
        DoublePoint target = InverseTransform(point);
        double x = target.GetX();
        // Points more than one dx before the first item or after the last are rejected, so a hit
        // is found only near the data.
        if (x > Items()[n - 1].GetX() + this.dx || x < Items()[0].GetX() - this.dx) {
            HitResult result = null;
            return result;
        }
        List<DataPoint3> list = Items();
        var n2 = this.FindWindowStartIndex(list, (DataPoint3 item) => item.GetX(), x, GetWindowStartIndex());
        // The next index is clamped to the last item. Between the found index and the one after
        // it, the closer X wins, and a tie goes to the lower index.
        int num = n2 + 1 < Items().Count ? n2 + 1 : n2;
        Func<DataPoint3, double> func = (DataPoint3 item) => Math.Abs(item.GetX() - target.GetX());
        int num2 = (func(Items()[n2]) <= func(Items()[num])) ? n2 : num;
        var dataPoint = Items()[num2];
        // The reported data point and screen position use the item's close value as Y.
        DoublePoint pt2 = new DoublePoint(dataPoint.GetX(), dataPoint.GetClose());
        HitResult hit = new HitResult();
        hit.SetSeries(this);
        hit.SetDataPoint(pt2);
        hit.SetPosition(ToScreenPoint(pt2));
        hit.SetItem(dataPoint);
        hit.SetIndex(num2);
        hit.SetText(FormatHelpers.FormatTemplate(GetCulture(), GetTitle(), dataPoint, new object[]
        {
                GetLabel(),
                XAxis().Title() ?? StringTable.Lookup(1354098691),
                XAxis().FormatValue(dataPoint.GetX()),
                YAxis().FormatValue(dataPoint.GetHigh()),
                YAxis().FormatValue(dataPoint.GetLow()),
                YAxis().FormatValue(dataPoint.GetOpen()),
                YAxis().FormatValue(dataPoint.GetClose())
        }));
        return hit;
    }

    /// <summary>
    /// Validates item order and computes dx. Any rendering or hit testing depends on this having
    /// run.
    /// </summary>
    protected internal override void Finish()
    {
        base.Finish();
        IList<DataPoint3> items = Items();
        int count = items.Count;
        this.dx = double.MaxValue;
        for (int i = 1; i < count; i++) {
            this.dx = Math.Min(this.dx, items[i].GetX() - items[i - 1].GetX());
            // A negative gap means X decreased somewhere, so unsorted items are rejected.
            if (this.dx < 0.0) {
                throw new ArgumentException(StringTable.Lookup(1353979250));
            }
        }
        // With zero or one item no gap exists and dx would remain double.MaxValue, so it is set to
        // 1.0.
        if (count <= 1) {
            this.dx = 1.0;
        }
    }
}
