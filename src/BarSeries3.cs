/*
 * Draws a box-and-whisker style series of Candle items, hit-tests screen points against it and
 * widens the stored axis ranges around it. Items come either from Series2 or, once Finish has run,
 * from a list built out of the source items; ResolveItems picks between the two and every other
 * method reads through it. Close runs ComputeBounds over those items, Write and WriteWith paint
 * the plot and its legend glyph, and FindCandidate maps a screen point back to the nearest
 * outlier, box or whisker. GetBoxRect is shared by drawing and hit testing, so both use the same
 * box geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class BarSeries3 : ChartSeries
{
    /// <summary>
    /// Items gathered by Finish from the source items; read by ResolveItems only when a source is
    /// set.
    /// </summary>
    private List<Candle> items;

    /// <summary>
    /// True when items was copied from a source that was already an IEnumerable of Candle;
    /// CreateItemsSourceIfTheUserHasNotSetIt then allocates a fresh list instead of clearing this
    /// one.
    /// </summary>
    private bool isListUserProvided;

    /// <summary>
    /// Full box width in x data units, since half of it is added to and subtracted from
    /// Timestamp().
    /// </summary>
    private double barWidth;

    /// <summary>
    /// Fraction of the box half-width used for the whisker caps; a value of 0 or less turns the
    /// caps off in Write and WriteWith.
    /// </summary>
    private double jitterFactor;

    /// <summary>
    /// Sets defaults: a 0.3 wide box, caps half as wide as the box, a solid stroke of width 1, the
    /// box, median line and dashed mean line shown, and outlier markers in LabelPosition2.Circle
    /// mode with size 2.
    /// </summary>
    public BarSeries3()
    {
        this.Series2 = new List<Candle>();
        this.SetTitle(StringTable.Lookup(1353979709));
        this.TooltipFormat2 = StringTable.Lookup(1353979060);
        this.SetLabel(null);
        this.XAxis2 = NamedColors.NearTransparentBlack;
        this.YAxis2 = NamedColors.Black;
        this.BarWidth2 = 0.3;
        this.StrokeWidth2 = 1;
        this.ErrorWidth2 = 2;
        this.WhiskerLength2 = 2;
        this.LabelOffset2 = 2;
        this.LabelMode2 = LabelPosition2.Circle;
        this.MarkerSize2 = 2;
        this.CapSize2 = 2;
        this.JitterFactor2 = 0.5;
        this.Style2 = Alignment.Solid;
        this.UseRectangleMarkers2 = false;
        this.HideErrorBars2 = false;
        this.ShowMarkers2 = true;
    }

    public double BarWidth2
    {
        get => this.barWidth;
        set => this.barWidth = value;
    }

    /// <summary>
    /// Fill colour for the box and the median and mean dots, resolved through ResolveChain when
    /// drawing.
    /// </summary>
    public ArgbColor XAxis2 { get; set; }

    public IList<Candle> Series2 { get; set; }

    public Alignment Style2 { get; set; }

    /// <summary>
    /// Radius of the median dot drawn when UseRectangleMarkers2 is true.
    /// </summary>
    public double MarkerSize2 { get; set; }

    /// <summary>
    /// Multiplier on StrokeWidth2 for the median line in Write; used directly as the median line
    /// width in WriteWith.
    /// </summary>
    public double ErrorWidth2 { get; set; }

    /// <summary>
    /// Radius of the mean dot drawn when HideErrorBars2 is true.
    /// </summary>
    public double CapSize2 { get; set; }

    /// <summary>
    /// Multiplier on StrokeWidth2 for the dashed mean line.
    /// </summary>
    public double WhiskerLength2 { get; set; }

    /// <summary>
    /// Size given to every outlier marker.
    /// </summary>
    public double LabelOffset2 { get; set; }

    /// <summary>
    /// Format for outlier tooltips; box and whisker tooltips use the series title as their format
    /// instead.
    /// </summary>
    public string TooltipFormat2 { get; set; }

    public LabelPosition2 LabelMode2 { get; set; }

    public Point2D[] Thresholds2 { get; set; }

    public bool ShowMarkers2 { get; set; }

    public bool UseRectangleMarkers2 { get; set; }

    public bool HideErrorBars2 { get; set; }

    /// <summary>
    /// Stroke colour for whiskers, caps, box outline and the median and mean lines.
    /// </summary>
    public ArgbColor YAxis2 { get; set; }

    public double StrokeWidth2 { get; set; }

    public double JitterFactor2
    {
        get => this.jitterFactor;
        set => this.jitterFactor = value;
    }

    /// <summary>
    /// Returns Series2 when no source is set; otherwise the list built by Finish, which stays null
    /// until Finish has run.
    /// </summary>
    protected IList<Candle> ResolveItems()
    {
        if (this.GetSourceItems() == null)
        {
            return this.Series2;
        }

        return this.items;
    }

    /// <summary>
    /// Keeps one running squared screen distance across all items, so a later item replaces the
    /// result only when it is closer. Each item's outliers are tested first, then its box, then its
    /// whisker segment. Returns null when either axis is missing or there are no items.
    /// </summary>
    public override HitResult FindCandidate(Point2D point, bool interpolate)
    {
        if (this.XAxis() == null || this.YAxis() == null)
        {
            return null;
        }

        double minimumDistance = double.MaxValue;
        HitResult result = null;

        foreach (var item in this.ResolveItems())
        {
            foreach (var outlier in item.Extras())
            {
                Point2D outlierPoint = this.ToScreenPoint(item.Timestamp(), outlier);
                double distance = (outlierPoint - point).MagnitudeSquared();
                if (distance < minimumDistance)
                {
                    result = new HitResult();
                    result.SetSeries(this);
                    result.SetDataPoint(new DoublePoint(item.Timestamp(), outlier));
                    result.SetPosition(outlierPoint);
                    result.SetItem(item);
                    result.SetText(FormatHelpers.FormatTemplate(
                            this.GetCulture(),
                            this.TooltipFormat2,
                            item,
                            new object[]
                            {
                                this.GetLabel(),
                                this.XAxis().Title() ?? StringTable.Lookup(1354098691),
                                this.XAxis().FormatValue(item.Timestamp()),
                                outlier
                            }));
                    minimumDistance = distance;
                }
            }

            // Stays undefined when neither the box nor the whisker of this item beat the current
            // best.
            DoublePoint hitPoint = DoublePoint.Undefined;

            // inside the box
            if (this.GetBoxRect(item).Contains(point))
            {
                // A point inside the box counts as distance 0, so no later whisker or outlier can
                // beat it; only another box containing the point can, because this branch does not
                // compare against the best.
                DoublePoint dataPoint = this.InverseTransform(point);
                hitPoint = new DoublePoint(item.Timestamp(), dataPoint.GetY());
                minimumDistance = 0;
            }

            // on the whisker line
            Point2D lowerWhisker = this.ToScreenPoint(item.Timestamp(), item.Volume());
            // The whisker is taken as one segment from Volume() to Low(), covering both stroke
            // lines Write draws and the box between them.
            Point2D upperWhisker = this.ToScreenPoint(item.Timestamp(), item.Low());
            Point2D nearestPoint = Geometry.ProjectOntoSegment(point, lowerWhisker, upperWhisker);
            double whiskerDistance = (nearestPoint - point).MagnitudeSquared();
            if (whiskerDistance < minimumDistance)
            {
                // The projected point is converted back to data coordinates, so the reported point
                // lies on the whisker rather than at the cursor.
                hitPoint = this.InverseTransform(nearestPoint);
                minimumDistance = whiskerDistance;
            }

            // The tooltip passes nine values to the title format: label, x-axis title or a
            // fallback, the formatted timestamp and the six formatted y values.
            if (hitPoint.IsValid())
            {
                result = new HitResult();
                result.SetSeries(this);
                result.SetDataPoint(hitPoint);
                result.SetPosition(this.ToScreenPoint(hitPoint));
                result.SetItem(item);
                result.SetText(FormatHelpers.FormatTemplate(
                        this.GetCulture(),
                        this.GetTitle(),
                        item,
                        new object[]
                        {
                            this.GetLabel(),
                            this.XAxis().Title() ?? StringTable.Lookup(1354098691),
                            this.XAxis().FormatValue(item.Timestamp()),
                            this.YAxis().FormatValue(item.Volume()),
                            this.YAxis().FormatValue(item.High()),
                            this.YAxis().FormatValue(item.Close()),
                            this.YAxis().FormatValue(item.Open()),
                            this.YAxis().FormatValue(item.Low()),
                            this.YAxis().FormatValue(item.Midpoint())
                        }));
            }
        }

        // Still MaxValue only when no item was visited.
        if (minimumDistance < double.MaxValue)
        {
            return result;
        }

        return null;
    }

    /// <summary>
    /// Rejects an item whose timestamp or any value of ToValues() is NaN or infinite, or that an
    /// axis reports as invalid; a null axis also rejects it. ComputeBounds uses this to skip items,
    /// while Write and FindCandidate do not call it.
    /// </summary>
    public bool IsValidPoint(Candle item, Element3 xAxis, Element3 yAxis)
    {
        return !double.IsNaN(item.Timestamp())
            && !double.IsInfinity(item.Timestamp())
            && !item.ToValues().Any(double.IsNaN)
            && !item.ToValues().Any(double.IsInfinity)
            && xAxis != null && xAxis.IsValidValue(item.Timestamp())
            && yAxis != null && item.ToValues().All(yAxis.IsValidValue);
    }

    /// <summary>
    /// Draws each item in layers: stroke lines, caps, box, median, mean. Outlier points are
    /// collected during the loop and drawn together afterwards, so their markers sit above every
    /// box.
    /// </summary>
    public override void Write(RenderContext rc)
    {
        if (this.ResolveItems().Count == 0)
            return;

        var clippingRect = this.CreateSegment();

        var outlierScreenPoints = new List<Point2D>();
        // Example: BarWidth2 0.3 and JitterFactor2 0.5 give a box from Timestamp() - 0.15 to +
        // 0.15 and caps from - 0.075 to + 0.075 in x data units.
        double halfBoxWidth = this.BarWidth2 * 0.5;
        double halfWhiskerWidth = halfBoxWidth * this.JitterFactor2;
        var strokeColor = this.ResolveOrDefault(this.YAxis2, -1);
        var fillColor = this.ResolveChain(this.XAxis2, -1);
        double[] dashArray = DashPatterns.GetDashArray(this.Style2);

        foreach (var item in this.ResolveItems())
        {
            outlierScreenPoints.AddRange(item.Extras().Select(outlier => this.ToScreenPoint(item.Timestamp(), outlier)));

            var lowerWhisker = this.ToScreenPoint(item.Timestamp(), item.Volume());
            var boxBottom = this.ToScreenPoint(item.Timestamp(), item.High());
            var boxTop = this.ToScreenPoint(item.Timestamp(), item.Open());
            var upperWhisker = this.ToScreenPoint(item.Timestamp(), item.Low());

            // The two stroke lines stop at the box edges instead of crossing it; Hidden style or
            // zero width skips them but not the caps.
            if (this.StrokeWidth2 > 0 && this.Style2 != Alignment.Hidden)
            {
                DrawingExtensions.DrawSimplifiedPolyline(rc, clippingRect, new[] { lowerWhisker, boxBottom }, 0, strokeColor, this.StrokeWidth2, dashArray, Alignment3.Miter, true, null, null);
                DrawingExtensions.DrawSimplifiedPolyline(rc, clippingRect, new[] { boxTop, upperWhisker }, 0, strokeColor, this.StrokeWidth2, dashArray, Alignment3.Miter, true, null, null);
            }

            if (this.JitterFactor2 > 0)
            {
                // bottom whisker
                var lowerLeft = this.ToScreenPoint(item.Timestamp() - halfWhiskerWidth, item.Volume());
                var lowerRight = this.ToScreenPoint(item.Timestamp() + halfWhiskerWidth, item.Volume());

                // top whisker
                var upperLeft = this.ToScreenPoint(item.Timestamp() - halfWhiskerWidth, item.Low());
                var upperRight = this.ToScreenPoint(item.Timestamp() + halfWhiskerWidth, item.Low());

                // Caps use a solid line regardless of Style2.
                DrawingExtensions.DrawSimplifiedPolyline(rc, clippingRect, new[] { lowerLeft, lowerRight }, 0, strokeColor, this.StrokeWidth2, null, Alignment3.Miter, true, null, null);
                DrawingExtensions.DrawSimplifiedPolyline(rc, clippingRect, new[] { upperLeft, upperRight }, 0, strokeColor, this.StrokeWidth2, null, Alignment3.Miter, true, null, null);
            }

            if (this.ShowMarkers2)
            {
                var boxRect = this.GetBoxRect(item);
                DrawingExtensions.DrawIntersectedRect(rc, clippingRect, boxRect, fillColor, strokeColor, this.StrokeWidth2);
            }

            // Median: a line across the full box width, or with UseRectangleMarkers2 a dot of
            // radius MarkerSize2.
            if (!this.UseRectangleMarkers2)
            {
                var medianLeft = this.ToScreenPoint(item.Timestamp() - halfBoxWidth, item.Close());
                var medianRight = this.ToScreenPoint(item.Timestamp() + halfBoxWidth, item.Close());
                DrawingExtensions.DrawSimplifiedPolyline(rc, clippingRect, new[] { medianLeft, medianRight }, 0, strokeColor, this.StrokeWidth2 * this.ErrorWidth2, null, Alignment3.Miter, true, null, null);
            }
            else
            {
                var median = this.ToScreenPoint(item.Timestamp(), item.Close());
                // The dot is drawn only when its centre lies in the clip area; there is no partial
                // clipping.
                if (clippingRect.Contains(median))
                {
                    var ellipseRect = new Bounds(median.X() - this.MarkerSize2, median.Y() - this.MarkerSize2, this.MarkerSize2 * 2, this.MarkerSize2 * 2);
                    rc.DrawShape(ellipseRect, fillColor, NamedColors.Transparent, 0);
                }
            }

            // Mean: a dashed line across the box unless HideErrorBars2, then a dot of radius
            // CapSize2; a NaN Midpoint() draws neither.
            if (!this.HideErrorBars2 && !double.IsNaN(item.Midpoint()))
            {
                var meanLeft = this.ToScreenPoint(item.Timestamp() - halfBoxWidth, item.Midpoint());
                var meanRight = this.ToScreenPoint(item.Timestamp() + halfBoxWidth, item.Midpoint());
                DrawingExtensions.DrawSimplifiedPolyline(rc, clippingRect, new[] { meanLeft, meanRight }, 0, strokeColor, this.StrokeWidth2 * this.WhiskerLength2, DashPatterns.GetDashArray(Alignment.Dash), Alignment3.Miter, true, null, null);
            }
            else if (!double.IsNaN(item.Midpoint()))
            {
                var mean = this.ToScreenPoint(item.Timestamp(), item.Midpoint());
                if (clippingRect.Contains(mean))
                {
                    var ellipseRect = new Bounds(mean.X() - this.CapSize2, mean.Y() - this.CapSize2, this.CapSize2 * 2, this.CapSize2 * 2);
                    rc.DrawShape(ellipseRect, fillColor, NamedColors.Transparent, 0);
                }
            }
        }

        if (this.LabelMode2 != LabelPosition2.None)
        {
            // One size per point, all LabelOffset2, so the size list lines up with the point list.
            var outlierSizes = outlierScreenPoints.Select(p => this.LabelOffset2).ToList();
            DrawingExtensions.DrawMarkers(rc, clippingRect, outlierScreenPoints, this.LabelMode2, this.Thresholds2, outlierSizes, fillColor, strokeColor, this.StrokeWidth2, 0, default(Point2D));
        }
    }

    /// <summary>
    /// Draws a fixed box glyph inside the legend box, independent of any data, with stroke width 1
    /// except for the median line.
    /// </summary>
    public override void WriteWith(RenderContext rc, Bounds legendBox)
    {
        double xmid = (legendBox.Left() + legendBox.Right()) / 2;
        // Example: a legend box with Bottom 0 and Top 20 gives yopen 14, yclose 6 and ymid 10; the
        // box spans yclose to yopen and the whiskers run out to the legend edges.
        double yopen = legendBox.Bottom() + ((legendBox.Top() - legendBox.Bottom()) * 0.7);
        double yclose = legendBox.Bottom() + ((legendBox.Top() - legendBox.Bottom()) * 0.3);
        double ymid = (yopen + yclose) * 0.5;
        // The box is 48% of the legend width, e.g. 14.4 units for a width of 30.
        double halfBoxWidth = legendBox.Width() * 0.24;
        double halfWhiskerWidth = halfBoxWidth * this.JitterFactor2;
        var strokeColor = this.ResolveOrDefault(this.YAxis2, -1);
        var fillColor = this.ResolveChain(this.XAxis2, -1);

        rc.DrawPoints(new[] { new Point2D(xmid, legendBox.Bottom()), new Point2D(xmid, yclose) }, strokeColor, 1, DashPatterns.GetDashArray(Alignment.Solid), Alignment3.Miter, true);
        rc.DrawPoints(new[] { new Point2D(xmid, yopen), new Point2D(xmid, legendBox.Top()) }, strokeColor, 1, DashPatterns.GetDashArray(Alignment.Solid), Alignment3.Miter, true);

        if (this.JitterFactor2 > 0)
        {
            // The left end of each cap is one unit further out than the right end.
            rc.DrawPoints(new[] { new Point2D(xmid - halfWhiskerWidth - 1, legendBox.Top()), new Point2D(xmid + halfWhiskerWidth, legendBox.Top()) }, strokeColor, 1, DashPatterns.GetDashArray(Alignment.Solid), Alignment3.Miter, true);
            rc.DrawPoints(new[] { new Point2D(xmid - halfWhiskerWidth - 1, legendBox.Bottom()), new Point2D(xmid + halfWhiskerWidth, legendBox.Bottom()) }, strokeColor, 1, DashPatterns.GetDashArray(Alignment.Solid), Alignment3.Miter, true);
        }

        if (this.ShowMarkers2)
        {
            DrawingExtensions.DrawRectangleOutline(rc, new Bounds(xmid - halfBoxWidth, yclose, 2 * halfBoxWidth, yopen - yclose), fillColor, strokeColor, 1);
        }

        // The legend shows only the median, never the mean; returning here skips the dot branch.
        if (!this.UseRectangleMarkers2)
        {
            rc.DrawPoints(new[] { new Point2D(xmid - halfBoxWidth, ymid), new Point2D(xmid + halfBoxWidth, ymid) }, strokeColor, this.ErrorWidth2, DashPatterns.GetDashArray(Alignment.Solid), Alignment3.Miter, true);
            return;
        }

        var ellipseRect = new Bounds(xmid - this.MarkerSize2, ymid - this.MarkerSize2, this.MarkerSize2 * 2, this.MarkerSize2 * 2);
        rc.DrawShape(ellipseRect, fillColor, NamedColors.Transparent, 1);
    }

    /// <summary>
    /// With no source set nothing is rebuilt and Series2 is used. A source that is already an
    /// IEnumerable of Candle is copied into a new list; any other source is scanned and only its
    /// Candle elements are kept, dropping the rest.
    /// </summary>
    protected internal override void Finish()
    {
        if (this.GetSourceItems() == null)
        {
            return;
        }

        var l = this.GetSourceItems() as IEnumerable<Candle>;
        if (l != null)
        {
            this.items = l.ToList();
            this.isListUserProvided = true;
            return;
        }

        // Reuses items only when an earlier call built it through this branch; a list from the
        // copy branch is replaced.
        this.CreateItemsSourceIfTheUserHasNotSetIt();
        this.items.AddRange(this.GetSourceItems().OfType<Candle>());
    }

    protected internal override void Close()
    {
        // Base Close runs first, then the ranges are computed from whichever list ResolveItems
        // returns.
        base.Close();
        this.ComputeBounds(this.ResolveItems());
    }

    /// <summary>
    /// Widens the stored ranges with each valid item's Timestamp() and every value of ToValues(); a
    /// stored NaN counts as unset and is replaced by the first valid value. Null or empty input
    /// leaves them unchanged.
    /// </summary>
    protected void ComputeBounds(IList<Candle> points)
    {
        if (points == null || points.Count == 0)
        {
            return;
        }

        // The running minimum x is read from MaxX() and written back through MaxX(min), and
        // likewise for the other three, so each getter and setter pair here refers to the same
        // stored value.
        var min = this.MaxX();
        var miny = this.MaxY();
        var max = this.MinX();
        var maxy = this.MinY();

        foreach (var pt in points)
        {
            if (!this.IsValidPoint(pt, this.XAxis(), this.YAxis()))
            {
                continue;
            }

            var x = pt.Timestamp();
            if (x < min || double.IsNaN(min))
            {
                min = x;
            }

            if (x > max || double.IsNaN(max))
            {
                max = x;
            }

            foreach (var y in pt.ToValues())
            {
                if (y < miny || double.IsNaN(miny))
                {
                    miny = y;
                }

                if (y > maxy || double.IsNaN(maxy))
                {
                    maxy = y;
                }
            }
        }

        this.MaxX(min);
        this.MaxY(miny);
        this.MinX(max);
        this.MinY(maxy);
    }

    /// <summary>
    /// Indexes the local list only when no source is set and the list has items; otherwise defers
    /// to the base implementation.
    /// </summary>
    protected override object GetItem(int i)
    {
        if (this.GetSourceItems() != null || this.ResolveItems() == null || this.ResolveItems().Count == 0)
        {
            return base.GetItem(i);
        }
        return this.ResolveItems()[i];
    }

    /// <summary>
    /// Corners at High() and Open() on either side of Timestamp(); shared by Write and
    /// FindCandidate so the drawn box and the hit-tested box agree.
    /// </summary>
    private Bounds GetBoxRect(Candle item)
    {
        double halfBoxWidth = this.BarWidth2 * 0.5;
        var boxBottomLeft = this.ToScreenPoint(item.Timestamp() - halfBoxWidth, item.High());
        var boxTopRight = this.ToScreenPoint(item.Timestamp() + halfBoxWidth, item.Open());
        return new Bounds(boxBottomLeft, boxTopRight);
    }

    /// <summary>
    /// Leaves items as an empty list marked as not copied from a typed source.
    /// </summary>
    private void CreateItemsSourceIfTheUserHasNotSetIt()
    {
        if (this.items == null || this.isListUserProvided)
        {
            this.items = new List<Candle>();
        }
        else
        {
            this.items.Clear();
        }

        this.isListUserProvided = false;
    }
}
