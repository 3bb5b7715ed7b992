/*
 * Draws a chart series as two lines with a filled band between them, plus a small legend symbol.
 * The first line comes from the base class's actual points. The second comes from a locally held
 * list: either points bound from the source items through two columns, or the directly supplied or
 * baseline points. Finish must run before Write, FindCandidate or Close, because it fills the
 * second list. Write builds screen segments for both lines and draws them through the shared
 * SegmentContext. It then joins each pair of segments into one polygon and fills it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal partial class CachedSeries : ChartSeries2
{
    /// <summary>
    /// Second-line list used when no source items are bound; it stays null until Finish assigns it
    /// either the items list or a copy of the baseline points.
    /// </summary>
    private List<DoublePoint> primaryItems;
    private double scale;
    private string label;
    private string unit;
    private ArgbColor baseOffset;
    private ArgbColor pairedOffset;
    private bool isEnabled;
    /// <summary>
    /// Despite the name, this holds the window start index for the second line, mirroring the base
    /// window start index used for the first line.
    /// </summary>
    private int sampleCount;
    private bool isBuilt;
    /// <summary>
    /// Points supplied directly; Finish uses them as the second line only when no source items are
    /// bound and the list is non-empty.
    /// </summary>
    private readonly List<DoublePoint> items = new List<DoublePoint>();
    /// <summary>
    /// Second-line points bound from the source items; Finish clears and refills this list on every
    /// call.
    /// </summary>
    private readonly List<DoublePoint> overlayItems = new List<DoublePoint>();

    public CachedSeries()
    {
        // The series starts enabled, so the second line is reversed and the band outline closes;
        // both colours start as NearTransparentBlack until the ReplaceIfWhite calls resolve them.
        SetEnabled(true);
        SetBaseOffset(NamedColors.NearTransparentBlack);
        SetPairedOffset(NamedColors.NearTransparentBlack);
    }

    public double GetScale()
    {
        return scale;
    }

    public void SetScale(double value)
    {
        scale = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public string GetUnit()
    {
        return unit;
    }

    public void SetUnit(string value)
    {
        unit = value;
    }

    public ArgbColor GetBaseOffset()
    {
        return baseOffset;
    }

    public void SetBaseOffset(ArgbColor value)
    {
        baseOffset = value;
    }

    /// <summary>
    /// The stored base colour goes through ReplaceIfWhite with the resolved line-style colour as
    /// the alternative; the result colours the second line in Write and in the legend.
    /// </summary>
    public virtual ArgbColor ComputeShiftedOffset()
    {
        return GetBaseOffset().ReplaceIfWhite(ResolveLineStyle());
    }

    public ArgbColor GetPairedOffset()
    {
        return pairedOffset;
    }

    public void SetPairedOffset(ArgbColor value)
    {
        pairedOffset = value;
    }

    public ArgbColor ComputePairedOffset()
    {
        // Same pattern as ComputeShiftedOffset, except the alternative is the line-style colour at
        // alpha 100; the result fills the band between the lines.
        return GetPairedOffset().ReplaceIfWhite(ArgbColor.WithAlpha(100, ResolveLineStyle()));
    }

    public List<DoublePoint> GetItems()
    {
        return items;
    }

    public bool GetEnabled()
    {
        return isEnabled;
    }

    public void SetEnabled(bool value)
    {
        isEnabled = value;
    }

    /// <summary>
    /// Bound source items take priority: whenever they exist, the overlay list is used even if it
    /// ended up filled from baseline points.
    /// </summary>
    protected List<DoublePoint> GetActiveItems()
    {
        if (GetSourceItems() != null)
        {
            return overlayItems;
        }

        return primaryItems;
    }

    protected int GetSampleCount()
    {
        return sampleCount;
    }

    protected void SetSampleCount(int value)
    {
        sampleCount = value;
    }

    protected bool IsBuilt()
    {
        return isBuilt;
    }

    private void SetBuilt(bool value)
    {
        isBuilt = value;
    }

    /// <summary>
    /// The hit test runs on both lines. For X-monotonic data each search starts from the stored
    /// window index to skip points left of the cursor. The closer hit wins, and a tie goes to the
    /// second line because the comparison is strict.
    /// </summary>
    public override HitResult FindCandidate(Point2D point, bool interpolate)
    {
        HitResult result;
        HitResult nearest;
        HitResult activeNearest;
        double x = InverseTransform(point).GetX();

        int startIndex = IsXMonotonic()
            ? this.FindWindowStartIndex<DoublePoint>(GetActualPoints(), item => item.GetX(), x, GetWindowStartIndex())
            : 0;
        int activeStartIndex = IsXMonotonic()
            ? this.FindWindowStartIndex<DoublePoint>(GetActiveItems(), item => item.GetX(), x, GetSampleCount())
            : 0;

        if (interpolate && CanInterpolate())
        {
            nearest = GetNearestInterpolatedPoint(GetActualPoints(), startIndex, point);
            activeNearest = GetNearestInterpolatedPoint(GetActiveItems(), activeStartIndex, point);
        }
        else
        {
            nearest = GetNearestPoint(GetActualPoints(), startIndex, point);
            activeNearest = GetNearestPoint(GetActiveItems(), activeStartIndex, point);
        }

        if (nearest != null && activeNearest != null)
        {
            double nearestDistance = nearest.GetPosition().DistanceTo(point);
            double activeDistance = activeNearest.GetPosition().DistanceTo(point);
            result = nearestDistance < activeDistance ? nearest : activeNearest;
        }
        else
        {
            result = nearest ?? activeNearest;
        }

        if (result != null)
        {
            // The tooltip template receives, in order, the label, the X axis title (or a table
            // string), the formatted X, the Y axis title (or a table string), and the formatted Y.
            result.SetText(FormatHelpers.FormatTemplate(
                GetCulture(),
                GetTitle(),
                result.GetItem(),
                new object[]
                {
                    GetLabel(),
                    XAxis().Title() ?? StringTable.Lookup(1354098691),
                    XAxis().FormatValue(result.GetDataPoint().GetX()),
                    YAxis().Title() ?? StringTable.Lookup(1354099195),
                    YAxis().FormatValue(result.GetDataPoint().GetY())
                }));
        }

        return result;
    }

    /// <summary>
    /// Nothing is drawn unless both lines have points. The early returns happen before the clip is
    /// applied, so no ResetClip is needed there.
    /// </summary>
    public override void Write(RenderContext rc)
    {
        ValidateAxes();
        List<DoublePoint> points = GetActualPoints();
        if (points == null || points.Count == 0)
        {
            return;
        }

        List<DoublePoint> activePoints = GetActiveItems();
        if (activePoints == null || activePoints.Count == 0)
        {
            return;
        }

        int startIndex = 0;
        int activeStartIndex = 0;
        double maximum = double.MaxValue;
        // For monotonic X, both stored window indexes are moved to the first point near the axis
        // minimum. The axis maximum becomes the cutoff that stops BuildSegments.
        if (IsXMonotonic())
        {
            double minimum = XAxis().GetActualMinimum();
            maximum = XAxis().GetActualMaximum();
            SetWindowStartIndex(this.FindWindowStartIndex<DoublePoint>(points, item => item.GetX(), minimum, GetWindowStartIndex()));
            SetSampleCount(this.FindWindowStartIndex<DoublePoint>(activePoints, item => item.GetX(), minimum, GetSampleCount()));
            startIndex = GetWindowStartIndex();
            activeStartIndex = GetSampleCount();
        }

        // The tolerance is squared once here and passed down as the context Width for polyline
        // simplification.
        double minDistanceSquared = SmoothingTolerance() * SmoothingTolerance();
        Bounds clip = CreateSegment();
        rc.CanDraw(clip);

        SegmentContext context = new SegmentContext();
        context.SetItems(points);
        context.SetStartIndex(startIndex);
        context.SetStep(maximum);
        context.SetTarget(rc);
        context.SetBounds(clip);
        context.SetWidth(minDistanceSquared);
        context.SetIsClosed(false);
        context.SetOffset(ResolveLineStyle());
        context.SetValues(ResolveDashPattern());
        List<List<Point2D>> segments = BuildSegments(context);

        // The same context is reused for the second pass; only items, start index, reversal flag
        // and colour change. Reversing the second line lets its segment run back right-to-left, so
        // appending the first line's segment closes the band outline.
        context.SetItems(activePoints);
        context.SetStartIndex(activeStartIndex);
        context.SetIsClosed(GetEnabled());
        context.SetOffset(ComputeShiftedOffset());
        List<List<Point2D>> activeSegments = BuildSegments(context);

        // Pairing assumes the NaN gaps split both lines the same way. When the counts differ, the
        // lines already drawn by FinalizeSegment remain, but no band or markers are drawn.
        if (segments.Count != activeSegments.Count)
        {
            rc.ResetClip();
            return;
        }

        for (int i = 0; i < segments.Count; i++)
        {
            List<Point2D> segment = segments[i];
            List<Point2D> activeSegment = activeSegments[i];
            // The polygon is the second segment, then the first segment; both are already smoothed
            // because FinalizeSegment returns the drawn points.
            List<Point2D> polygon = new List<Point2D>();
            polygon.AddRange(activeSegment);
            polygon.AddRange(segment);
            DrawingExtensions.DrawPolylineShape(rc, clip, polygon, minDistanceSquared, ResolveChain(ComputePairedOffset(), -1), NamedColors.Transparent, 1d, Alignment.Solid, Alignment3.Miter, false);

            double[] markerSizes = new double[] { MarkerSize() };
            DrawingExtensions.DrawMarkers(rc, clip, segment, ValueLabelMode(), null, markerSizes, HighlightStyle(), ShadowStyle(), ShadowOffset(), 1, default(Point2D));
            DrawingExtensions.DrawMarkers(rc, clip, activeSegment, ValueLabelMode(), null, markerSizes, HighlightStyle(), ShadowStyle(), ShadowOffset(), 1, default(Point2D));
        }

        rc.ResetClip();
    }

    /// <summary>
    /// Draws the legend symbol: one flat line near the top and one sloped line below it, joined
    /// into a filled quadrilateral. With Top 0 and Bottom 100, the upper line sits at Y 20, and the
    /// lower line runs from (Right, 80) to (Left, 40).
    /// </summary>
    public override void WriteWith(RenderContext rc, Bounds bounds)
    {
        double upperY = bounds.Bottom() * 0.2 + bounds.Top() * 0.8;
        double middleY = bounds.Bottom() * 0.4 + bounds.Top() * 0.6;
        double lowerY = bounds.Bottom() * 0.8 + bounds.Top() * 0.2;

        Point2D[] upperLine = new Point2D[] { new Point2D(bounds.Left(), upperY), new Point2D(bounds.Right(), upperY) };
        Point2D[] lowerLine = new Point2D[] { new Point2D(bounds.Right(), lowerY), new Point2D(bounds.Left(), middleY) };

        List<Point2D> outline = new List<Point2D>();
        outline.AddRange(upperLine);
        outline.AddRange(lowerLine);

        // The two lines are stroked only when BaselineValue is positive and a dash format is set;
        // the filled outline is always drawn.
        if (BaselineValue() > 0d)
        {
            if (ResolveDefaultFormat() != Alignment.None)
            {
                rc.DrawPoints(upperLine, ResolveOrDefault(ResolveLineStyle(), -1), BaselineValue(), DashPatterns.GetDashArray(ResolveDefaultFormat()), Alignment3.Miter, false);
                rc.DrawPoints(lowerLine, ResolveOrDefault(ComputeShiftedOffset(), -1), BaselineValue(), DashPatterns.GetDashArray(ResolveDefaultFormat()), Alignment3.Miter, false);
            }
        }

        rc.DrawPointGroups(outline, ResolveChain(ComputePairedOffset(), -1), NamedColors.Transparent, 1d, null, Alignment3.Miter, false);
    }

    /// <summary>
    /// With no source items, directly supplied points are used when present, otherwise the baseline
    /// points. With source items, the label and unit values are used as column names, and the first
    /// column becomes X and the second Y. If either is null, the overlay falls back to the baseline
    /// points.
    /// </summary>
    protected internal override void Finish()
    {
        base.Finish();
        if (GetSourceItems() == null)
        {
            SetBuilt(items.Count > 0);
            if (IsBuilt())
            {
                primaryItems = items;
                return;
            }

            primaryItems = GetBaselinePoints().ToList();
            return;
        }

        overlayItems.Clear();
        SetBuilt(GetLabel() != null && GetUnit() != null);
        if (IsBuilt())
        {
            DataBinder<DoublePoint> binder = new DataBinder<DoublePoint>();
            binder.AddColumn<double>(GetLabel(), double.NaN);
            binder.AddColumn<double>(GetUnit(), double.NaN);
            binder.Fill(overlayItems, GetSourceItems(), args => new DoublePoint(Convert.ToDouble(args[0]), Convert.ToDouble(args[1])));
            return;
        }

        overlayItems.AddRange(GetBaselinePoints());
    }

    /// <summary>
    /// The range update includes the second line, so the axes cover both lines; it depends on
    /// Finish having assigned the active list.
    /// </summary>
    protected internal override void Close()
    {
        base.Close();
        UpdateRange(GetActiveItems());
    }

    /// <summary>
    /// Each NaN Y ends the current segment; leading or repeated NaNs are skipped. The loop stops
    /// once a second point lies beyond the cutoff, so the line reaches past the axis edge. With
    /// cutoff 10 and X values 8, 9, 11, 12, 13, the points 8 to 12 are kept and 13 is never read.
    /// </summary>
    protected List<List<Point2D>> BuildSegments(SegmentContext context)
    {
        List<List<Point2D>> segments = new List<List<Point2D>>();
        List<Point2D> current = new List<Point2D>();
        int beyondCount = 0;
        List<DoublePoint> points = context.GetItems();
        for (int i = context.GetStartIndex(); i < points.Count; i++)
        {
            DoublePoint point = points[i];
            if (double.IsNaN(point.GetY()))
            {
                if (current.Count == 0)
                {
                    continue;
                }

                segments.Add(FinalizeSegment(context, current));
                current = new List<Point2D>();
            }
            else
            {
                Point2D screenPoint = ToScreenPoint(point.GetX(), point.GetY());
                current.Add(screenPoint);
            }

            // NaN points also count toward the cutoff. When X is not monotonic the cutoff is
            // double.MaxValue, so finite points never stop the loop.
            beyondCount += point.GetX() > context.GetStep() ? 1 : 0;
            if (beyondCount > 1)
            {
                break;
            }
        }

        if (current.Count > 0)
        {
            segments.Add(FinalizeSegment(context, current));
        }

        return segments;
    }

    /// <summary>
    /// Reverses the segment in place when IsClosed is set. If a smoother exists, the points are
    /// simplified and turned into a curve. The result is drawn as this line and returned for the
    /// band polygon.
    /// </summary>
    protected virtual List<Point2D> FinalizeSegment(SegmentContext context, List<Point2D> segment)
    {
        List<Point2D> points = segment;
        if (context.GetIsClosed())
        {
            points.Reverse();
        }

        if (Smoother() != null)
        {
            IList<Point2D> reduced = Geometry.Simplify(points, SmoothingTolerance());
            points = Smoother().BuildCurve(reduced, false, 0.25);
        }

        DrawingExtensions.DrawSimplifiedPolyline(context.GetTarget(), context.GetBounds(), points, context.GetWidth(), ResolveOrDefault(context.GetOffset(), -1), BaselineValue(), context.GetValues(), LabelAlignment(), false, null, null);
        return points;
    }

    protected double GetValue(DoublePoint point)
    {
        return point.GetX();
    }

    /// <summary>
    /// Per-pass drawing settings for BuildSegments and FinalizeSegment. Step is the X cutoff, Width
    /// is the squared tolerance, IsClosed requests reversal, Offset is the line colour and Values
    /// is the dash pattern.
    /// </summary>
    protected class SegmentContext
    {
        private List<DoublePoint> Items;
        private int StartIndex;
        private double Step;
        private RenderContext Target;
        private Bounds Bounds;
        private double Width;
        private bool IsClosed;
        private ArgbColor Offset;
        private double[] Values;

        public List<DoublePoint> GetItems()
        {
            return Items;
        }

        public void SetItems(List<DoublePoint> value)
        {
            Items = value;
        }

        public int GetStartIndex()
        {
            return StartIndex;
        }

        public void SetStartIndex(int value)
        {
            StartIndex = value;
        }

        public double GetStep()
        {
            return Step;
        }

        public void SetStep(double value)
        {
            Step = value;
        }

        public RenderContext GetTarget()
        {
            return Target;
        }

        public void SetTarget(RenderContext value)
        {
            Target = value;
        }

        public Bounds GetBounds()
        {
            return Bounds;
        }

        public void SetBounds(Bounds value)
        {
            Bounds = value;
        }

        public double GetWidth()
        {
            return Width;
        }

        public void SetWidth(double value)
        {
            Width = value;
        }

        public bool GetIsClosed()
        {
            return IsClosed;
        }

        public void SetIsClosed(bool value)
        {
            IsClosed = value;
        }

        public ArgbColor GetOffset()
        {
            return Offset;
        }

        public void SetOffset(ArgbColor value)
        {
            Offset = value;
        }

        public double[] GetValues()
        {
            return Values;
        }

        public void SetValues(double[] value)
        {
            Values = value;
        }
    }
}
