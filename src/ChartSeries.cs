using System;
using System.Collections.Generic;

/// <summary>
/// Base of the series drawn against an x and a y axis. The series finds its axes by key (or takes
/// the model's default ones), keeps the range of its data in MinX..MaxY and hands it to the axes,
/// and maps between data points and screen points through them. A series whose x axis is vertical
/// is drawn transposed.
/// </summary>
internal abstract class ChartSeries : ItemSourceBase
{
    private string xAxisKey;
    private string yAxisKey;
    private Element3 xAxis;
    private Element3 yAxis;
    private double minX;
    private double maxX;
    private double minY;
    private double maxY;

    /// <summary>
    /// The tracker shows the title, then the x axis title and value, then the y axis title and value.
    /// </summary>
    protected ChartSeries()
    {
        SetTitle("{0}\n{1}: {2}\n{3}: {4}");
    }

    public string GetXAxisKey() => xAxisKey;

    public void SetXAxisKey(string value) => xAxisKey = value;

    public string GetYAxisKey() => yAxisKey;

    public void SetYAxisKey(string value) => yAxisKey = value;

    public Element3 XAxis() => xAxis;

    public Element3 YAxis() => yAxis;

    public double MinX() => minX;

    public void MinX(double value) => minX = value;

    public double MaxX() => maxX;

    public void MaxX(double value) => maxX = value;

    public double MinY() => minY;

    public void MinY(double value) => minY = value;

    public double MaxY() => maxY;

    public void MaxY(double value) => maxY = value;

    /// <summary>The plot area between the axes' screen ends, which the series clips to.</summary>
    public Bounds CreateSegment()
    {
        Point2D first = new Point2D(XAxis().GetScreenMin().X(), YAxis().GetScreenMin().Y());
        Point2D second = new Point2D(XAxis().GetScreenMax().X(), YAxis().GetScreenMax().Y());
        if (IsSwapped())
        {
            first = new Point2D(YAxis().GetScreenMin().X(), XAxis().GetScreenMin().Y());
            second = new Point2D(YAxis().GetScreenMax().X(), XAxis().GetScreenMax().Y());
        }
        return new Bounds(first, second);
    }

    /// <summary>True when the x axis is vertical, so the series is drawn with x running up.</summary>
    public bool IsSwapped()
    {
        return XAxis() != null && XAxis().IsVertical();
    }

    public Point2D ToScreenPoint(double x, double y)
    {
        return NormalizeOrientation(XAxis().ToScreen(x, y, YAxis()));
    }

    public Point2D ToScreenPoint(DoublePoint point)
    {
        return ToScreenPoint(point.GetX(), point.GetY());
    }

    public DoublePoint InverseTransform(Point2D point)
    {
        Point2D oriented = NormalizeOrientation(point);
        return XAxis().ToGeographic(oriented.X(), oriented.Y(), YAxis());
    }

    /// <summary>Swaps the coordinates of a transposed series; an unswapped point is returned as it is.</summary>
    public Point2D NormalizeOrientation(Point2D point)
    {
        return IsSwapped() ? new Point2D(point.Y(), point.X()) : point;
    }

    /// <summary>Turns an offset along x into one along the vertical x axis, which runs upward.</summary>
    public Vector2 Orientate(Vector2 vector)
    {
        return IsSwapped() ? new Vector2(-vector.Vertical, -vector.Horizontal) : vector;
    }

    /// <summary>Turns a label's alignment with the series: left and right become bottom and top.</summary>
    public void Orientate(ref HorizontalAlign horizontal, ref VerticalAlign vertical)
    {
        if (!IsSwapped())
        {
            return;
        }
        // Left and right turn into top and bottom, and top and bottom into left and right.
        HorizontalAlign turnedHorizontal = (HorizontalAlign)(int)vertical;
        vertical = (VerticalAlign)(int)horizontal;
        horizontal = turnedHorizontal;
    }

    /// <summary>A point both axes can show.</summary>
    public bool IsValidPoint(DoublePoint point)
    {
        return XAxis() != null && XAxis().IsValidValue(point.GetX()) && YAxis() != null && YAxis().IsValidValue(point.GetY());
    }

    public void ValidateAxes()
    {
        if (XAxis() == null || YAxis() == null)
        {
            throw new InvalidOperationException("The series has no x or y axis.");
        }
    }

    /// <summary>Widens MinX..MaxY (NaN while unset) to the points the axes can show.</summary>
    protected void UpdateRange(IList<DoublePoint> points)
    {
        UpdateRangeWithBounds(points, p => p.GetX(), p => p.GetX(), p => p.GetY(), p => p.GetY());
    }

    /// <summary>Widens MinX..MaxY (NaN while unset) to items that span a range on each axis.</summary>
    protected void UpdateRangeWithBounds<T>(IEnumerable<T> items, Func<T, double> lowX, Func<T, double> highX, Func<T, double> lowY, Func<T, double> highY)
    {
        if (items == null)
        {
            return;
        }
        double left = MinX();
        double right = MaxX();
        double bottom = MinY();
        double top = MaxY();
        foreach (T item in items)
        {
            double x0 = lowX(item);
            double x1 = highX(item);
            double y0 = lowY(item);
            double y1 = highY(item);
            if (!XAxis().IsValidValue(x0) || !XAxis().IsValidValue(x1) || !YAxis().IsValidValue(y0) || !YAxis().IsValidValue(y1))
            {
                continue;
            }
            left = double.IsNaN(left) ? x0 : Math.Min(left, x0);
            right = double.IsNaN(right) ? x1 : Math.Max(right, x1);
            bottom = double.IsNaN(bottom) ? y0 : Math.Min(bottom, y0);
            top = double.IsNaN(top) ? y1 : Math.Max(top, y1);
        }
        MinX(left);
        MaxX(right);
        MinY(bottom);
        MaxY(top);
    }

    /// <summary>
    /// The point nearest to the screen point, measured on screen; starts at startIndex and skips
    /// points the axes cannot show. Null when there is none.
    /// </summary>
    protected HitResult GetNearestPoint(IEnumerable<DoublePoint> points, int startIndex, Point2D point)
    {
        HitResult result = null;
        double nearest = double.MaxValue;
        int index = 0;
        foreach (DoublePoint candidate in points)
        {
            if (index++ < startIndex || !IsValidPoint(candidate))
            {
                continue;
            }
            Point2D screen = ToScreenPoint(candidate);
            double distance = screen.DistanceSquaredTo(point);
            if (distance < nearest)
            {
                nearest = distance;
                result = NewHit(candidate, screen, index - 1);
            }
        }
        return result;
    }

    protected HitResult GetNearestPoint(IEnumerable<DoublePoint> points, Point2D point)
    {
        return GetNearestPoint(points, 0, point);
    }

    /// <summary>
    /// The point on the line through the points that lies nearest to the screen point; its index is
    /// fractional, between the two points of its segment. Null when no segment is valid.
    /// </summary>
    protected HitResult GetNearestInterpolatedPoint(List<DoublePoint> points, int startIndex, Point2D point)
    {
        if (points == null || XAxis() == null || YAxis() == null)
        {
            return null;
        }
        HitResult result = null;
        double nearest = double.MaxValue;
        for (int i = Math.Max(startIndex, 0); i + 1 < points.Count; i++)
        {
            DoublePoint first = points[i];
            DoublePoint second = points[i + 1];
            if (!IsValidPoint(first) || !IsValidPoint(second))
            {
                continue;
            }
            Point2D start = ToScreenPoint(first);
            Point2D end = ToScreenPoint(second);
            Vector2 segment = end - start;
            double lengthSquared = segment.Horizontal * segment.Horizontal + segment.Vertical * segment.Vertical;
            Vector2 toPoint = point - start;
            double fraction = lengthSquared > 0d ? (toPoint.Horizontal * segment.Horizontal + toPoint.Vertical * segment.Vertical) / lengthSquared : 0d;
            fraction = Math.Max(0d, Math.Min(1d, fraction));
            Point2D onLine = new Point2D(start.X() + fraction * segment.Horizontal, start.Y() + fraction * segment.Vertical);
            double distance = onLine.DistanceSquaredTo(point);
            if (distance < nearest)
            {
                nearest = distance;
                DoublePoint data = new DoublePoint(first.GetX() + fraction * (second.GetX() - first.GetX()), first.GetY() + fraction * (second.GetY() - first.GetY()));
                result = NewHit(data, onLine, i + fraction);
                result.SetItem(null);
            }
        }
        return result;
    }

    protected HitResult GetNearestInterpolatedPoint(List<DoublePoint> points, Point2D point)
    {
        return GetNearestInterpolatedPoint(points, 0, point);
    }

    private HitResult NewHit(DoublePoint data, Point2D screen, double index)
    {
        HitResult hit = new HitResult();
        hit.SetSeries(this);
        hit.SetDataPoint(data);
        hit.SetPosition(screen);
        hit.SetIndex(index);
        hit.SetItem(GetItem((int)Math.Round(index)));
        return hit;
    }

    /// <summary>
    /// The index from which items with an x below the target can be skipped, for items ordered by
    /// x. It starts from the guess (the last answer) and walks toward the target, so a view that
    /// moves a little costs a few steps.
    /// </summary>
    public int FindWindowStartIndex<T>(IList<T> items, Func<T, double> xgetter, double targetX, int initialGuess)
    {
        if (items.Count == 0)
        {
            return 0;
        }
        int index = Math.Max(0, Math.Min(initialGuess, items.Count - 1));
        while (index > 0 && xgetter(items[index]) > targetX)
        {
            index--;
        }
        while (index + 1 < items.Count && xgetter(items[index + 1]) <= targetX)
        {
            index++;
        }
        return index;
    }

    protected internal override bool CanRead()
    {
        return true;
    }

    protected internal override void Reset2()
    {
    }

    /// <summary>Finds the axes by key, or takes the model's default x and y axes.</summary>
    protected internal override void ReadHeader()
    {
        Document2 model = GetHost();
        xAxis = xAxisKey != null ? model.GetAxis(xAxisKey) : model.GetDefaultXAxis();
        yAxis = yAxisKey != null ? model.GetAxis(yAxisKey) : model.GetDefaultYAxis();
    }

    protected internal override bool TryReadChunk(Element3 element)
    {
        return element != null && (element == XAxis() || element == YAxis());
    }

    /// <summary>Hands the series' range to its axes.</summary>
    protected internal override void ReadData()
    {
        XAxis().Include(MinX());
        XAxis().Include(MaxX());
        YAxis().Include(MinY());
        YAxis().Include(MaxY());
    }

    protected internal override void Finish()
    {
    }

    protected internal override void Close()
    {
        MinX(double.NaN);
        MaxX(double.NaN);
        MinY(double.NaN);
        MaxY(double.NaN);
    }

    public override void WriteWith(RenderContext context, Bounds bounds)
    {
    }
}
