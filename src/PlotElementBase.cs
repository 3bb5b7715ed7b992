/*
 * Base for bar-style series that turn filtered data points into one rectangle each, optionally
 * stacking them per category within a group taken from Format. Flush fills the point list and
 * index map that Close, Write and FindCandidate read, so it has to run before them. Close computes
 * the value range and, when stacking, accumulates per-category totals in the spline model, and
 * ReadData pushes that range into the value axis. Write lays out and draws the bars and records
 * one rectangle per point for FindCandidate to hit-test. Subclasses supply the rectangle shape,
 * the value axis and per-bar label drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal abstract class PlotElementBase : CategorySeriesBase, VariantSeries
{
    /// <summary>
    /// Color used in place of a white Brush; only Reset2 sets it.
    /// </summary>
    private ArgbColor autoBrush;
    private double margin;
    private string title;
    private ArgbColor brush;
    private bool autoRange;
    private string caption;
    private double spacing;
    private LabelPosition layout;
    private ArgbColor highlightBrush;
    private string format;
    private ArgbColor fallbackBrush;
    private double thickness;
    private string suffix;
    /// <summary>
    /// Points kept by Flush, in item order.
    /// </summary>
    private IList<DataPoint2> points;
    /// <summary>
    /// Maps a position in points to that point's index among all items, for GetItem.
    /// </summary>
    private Dictionary<int, int> indexMap;
    /// <summary>
    /// Rebuilt by every Write, with one rectangle per point in the same order.
    /// </summary>
    private IList<Bounds> rectangles;

    protected abstract Bounds CreateBounds(double baseline, double top, double start, double end);
    protected abstract Element3 CreateContext();
    protected abstract void DrawEntry(RenderContext context, Bounds area, Bounds rectangle, double value, int index);

    /// <summary>
    /// Margin is left at 0, so bars start from zero unless SetMargin changes it.
    /// </summary>
    protected PlotElementBase() : base()
    {
        this.SetBrush(NamedColors.NearTransparentBlack);
        this.SetHighlightBrush(NamedColors.Transparent);
        this.SetFallbackBrush(NamedColors.Black);
        this.SetThickness(0);
        base.SetTitle(StringTable.Lookup(1353979883));
        this.SetSpacing(2);
        this.SetFormat(string.Empty);
    }

    public double Margin()
    {
        return this.margin;
    }

    public void SetMargin(double value)
    {
        this.margin = value;
    }

    public string Title()
    {
        return this.title;
    }

    public void SetTitle(string value)
    {
        this.title = value;
    }

    public ArgbColor Brush()
    {
        return this.brush;
    }

    public void SetBrush(ArgbColor value)
    {
        this.brush = value;
    }

    /// <summary>
    /// ReplaceIfWhite swaps in autoBrush, the host default color that Reset2 stores when Brush is
    /// white.
    /// </summary>
    public ArgbColor ResolvedBrush()
    {
        return Brush().ReplaceIfWhite(autoBrush);
    }

    public bool AutoRange()
    {
        return this.autoRange;
    }

    public void SetAutoRange(bool value)
    {
        this.autoRange = value;
    }

    public string Caption()
    {
        return this.caption;
    }

    public void SetCaption(string value)
    {
        this.caption = value;
    }

    public double Spacing()
    {
        return this.spacing;
    }

    public void SetSpacing(double value)
    {
        spacing = value;
    }

    public LabelPosition Layout()
    {
        return this.layout;
    }

    public void SetLayout(LabelPosition value)
    {
        layout = value;
    }

    public ArgbColor HighlightBrush()
    {
        return this.highlightBrush;
    }

    public void SetHighlightBrush(ArgbColor value)
    {
        this.highlightBrush = value;
    }

    public string Format()
    {
        return this.format;
    }

    public void SetFormat(string value)
    {
        this.format = value;
    }

    public ArgbColor FallbackBrush()
    {
        return this.fallbackBrush;
    }

    public void SetFallbackBrush(ArgbColor value)
    {
        this.fallbackBrush = value;
    }

    public double Thickness()
    {
        return this.thickness;
    }

    public void SetThickness(double value)
    {
        this.thickness = value;
    }

    public string Suffix()
    {
        return this.suffix;
    }

    public void SetSuffix(string value)
    {
        this.suffix = value;
    }

    protected IList<DataPoint2> GetPoints()
    {
        return this.points;
    }

    protected void SetPoints(IList<DataPoint2> value)
    {
        this.points = value;
    }

    protected Dictionary<int, int> GetIndexMap()
    {
        return this.indexMap;
    }

    protected void SetIndexMap(Dictionary<int, int> value)
    {
        this.indexMap = value;
    }

    protected IList<Bounds> GetRectangles()
    {
        return this.rectangles;
    }

    protected void SetRectangles(IList<Bounds> value)
    {
        this.rectangles = value;
    }

    /// <summary>
    /// Returns null when rectangles or points are null, or when no rectangle contains the point.
    /// Otherwise the first containing rectangle wins.
    /// </summary>
    public override HitResult FindCandidate(Point2D point, bool by)
    {
        if (this.GetRectangles() == null || this.GetPoints() == null)
        {
            return null;
        }
        // The index walks rectangles and points together, which relies on Write adding exactly one
        // rectangle per point in order. The map then turns it into the original item index.
        int index = 0;
        foreach (Bounds rectangle in this.GetRectangles())
        {
            if (rectangle.Contains(point))
            {
                DataPoint2 item = this.GetPoints()[index];
                int position = item.ResolveIndex(index);
                DoublePoint dataPoint = new DoublePoint(position, this.GetPoints()[index].GetOpacity());
                object series = this.GetItem(this.GetIndexMap()[index]);
                HitResult result = new HitResult();
                result.SetSeries(this);
                result.SetDataPoint(dataPoint);
                result.SetPosition(point);
                result.SetItem(series);
                result.SetIndex(index);
                // Label text combines the title, the series label, the formatted category and the
                // formatted value.
                result.SetText(this.FormatLabel(item, series, position));
                return result;
            }
            index++;
        }

        return null;
    }

    public override void Write(RenderContext context)
    {
        if (this.IsSwapped())
        {
            throw new Exception(StringTable.Lookup(1353979862));
        }
        // Cleared before the early return, so a render with no points leaves FindCandidate nothing
        // to hit.
        this.SetRectangles(new List<Bounds>());
        if (this.GetPoints() == null || this.GetPoints().Count == 0)
        {
            return;
        }
        Bounds area = this.CreateSegment();
        SplineModel model = this.GetSplineModel();
        double width = this.GetBarWidth();
        // The group is only read when AutoRange stacking is on.
        int group = this.AutoRange() ? model.GetTermPosition(this.Format()) : 0;
        for (int i = 0; i < this.GetPoints().Count; i++)
        {
            DataPoint2 item = this.GetPoints()[i];
            int position = this.GetPoints()[i].ResolveIndex(i);
            double value = item.GetOpacity();
            // When stacking, the baseline is the running top already stored for this group,
            // category and sign, so positive and negative values grow separately. A NaN entry, or
            // no stacking, falls back to Margin.
            double baseline = double.NaN;
            if (this.AutoRange())
            {
                baseline = model.GetEntry(group, position, value < 0.0);
            }
            if (double.IsNaN(baseline))
            {
                baseline = this.Margin();
            }
            // Example: unstacked, a value of 4 with margin 1 spans 1 to 4. Stacked on a stored top
            // of 3, the same value spans 3 to 7.
            double top = this.AutoRange() ? (baseline + value) : value;
            double offset;
            if (this.AutoRange())
            {
                offset = model.ComputeBoundary(position, group, width);
            }
            else
            {
                // Unstacked bars start half a unit before the category position plus the model's
                // sample value. Position 2 with a sample of 0 spans 1.5 to 1.5 + width.
                offset = position - 0.5 + model.GetSampleValue(position);
            }
            if (this.AutoRange())
            {
                // Storing the new top here makes the next same-sign value in this category stack
                // above this bar.
                model.SetEntry(group, position, value < 0.0, top);
            }
            Bounds rectangle = this.CreateBounds(baseline, top, offset, offset + width);
            this.GetRectangles().Add(rectangle);
            this.DrawConnector(context, area, top, offset, width, item, rectangle);
            if (this.Caption() != null)
            {
                // Per-bar labels are drawn only when Caption is non-null.
                this.DrawEntry(context, area, rectangle, value, i);
            }
            if (!this.AutoRange())
            {
                // Unstacked bars report their width to the model after being placed, once per bar.
                model.AddSample(position, width);
            }
        }
    }

    /// <summary>
    /// Draws a legend swatch: a square whose side is 80% of the box height, centered in the box. A
    /// box 10 high gives an 8 by 8 square.
    /// </summary>
    public override void WriteWith(RenderContext context, Bounds bounds)
    {
        double centerX = (bounds.Left() + bounds.Right()) / 2.0;
        double centerY = (bounds.Bottom() + bounds.Top()) / 2.0;
        double height = (bounds.Top() - bounds.Bottom()) * 0.8;
        double width = height;
        DrawingExtensions.DrawRectangleOutline(context, new Bounds(centerX - 0.5 * width, centerY - 0.5 * height, width, height), this.ResolveOrDefault(this.ResolvedBrush(), -1), this.FallbackBrush(), this.Thickness());
    }

    /// <summary>
    /// Claims only this series' own X or Y axis, compared by reference rather than by equality.
    /// </summary>
    protected internal override bool TryReadChunk(Element3 axis)
    {
        if (ReferenceEquals(this.XAxis(), axis))
        {
            return true;
        }
        return ReferenceEquals(this.YAxis(), axis);
    }

    /// <summary>
    /// Refreshes autoBrush from the host only while Brush is white. Otherwise the old value stays,
    /// and ResolvedBrush does not use it.
    /// </summary>
    protected internal override void Reset2()
    {
        if (this.Brush().IsWhite())
        {
            this.autoBrush = this.GetHost().GetDefaultColor();
        }
    }

    /// <summary>
    /// Widens whichever axis CreateContext returns with the min and max that Close stored for that
    /// orientation.
    /// </summary>
    protected internal override void ReadData()
    {
        Element3 axis = this.CreateContext();
        if (axis.IsHorizontal())
        {
            axis.Include(this.MinX());
            axis.Include(this.MaxX());
        }
        else
        {
            axis.Include(this.MinY());
            axis.Include(this.MaxY());
        }
    }

    protected internal override void Close()
    {
        base.Close();
        if (this.GetPoints() == null || this.GetPoints().Count == 0)
        {
            return;
        }
        double min;
        double max;
        SplineModel model = this.GetSplineModel();
        min = double.MaxValue;
        max = double.MinValue;
        if (this.AutoRange())
        {
            // For each category index, gathers the values of points resolving to it. The captured
            // offset counts points in list order and restarts at 0 for every category. An extra 0
            // keeps the sums defined for empty categories.
            List<string> names = this.GetSplineModel().GetActiveNames();
            for (int index = 0; index < names.Count; index++)
            {
                int offset = 0;
                List<double> values = this.GetPoints().Where(point => point.ResolveIndex(offset++) == index).Select(point => point.GetOpacity()).Concat(new double[]
                {
                    0.0
                }).ToList();
                // Negative and positive values are summed apart, added to any totals already in
                // the model for this group and category, and stored back. Example: values 2, -1
                // and 4 with a stored forward total of 3 give negative -1 and positive 9.
                double negative = values.Where(value => value < 0.0).Sum();
                double positive = values.Where(value => value > 0.0).Sum();
                int group = model.GetTermPosition(this.Format());
                double previousNegative = model.GetBackward(group, index);
                if (!double.IsNaN(previousNegative))
                {
                    negative += previousNegative;
                }
                model.SetBackward(group, index, negative);
                double previousPositive = model.GetForward(group, index);
                if (!double.IsNaN(previousPositive))
                {
                    positive += previousPositive;
                }
                model.SetForward(group, index, positive);
                // Margin shifts both ends of each stack, because bars start from it.
                min = Math.Min(min, negative + this.Margin());
                max = Math.Max(max, positive + this.Margin());
            }
        }
        else
        {
            // The unstacked range is the smallest and largest value with 0 included, widened to
            // reach Margin. Values 3 and -1 with margin 5 give -1 to 5.
            List<double> values = this.GetPoints().Select(point => point.GetOpacity()).Concat(new double[]
            {
                0.0
            }).ToList();
            min = values.Min();
            max = values.Max();
            if (this.Margin() < min)
            {
                min = this.Margin();
            }
            if (this.Margin() > max)
            {
                max = this.Margin();
            }
        }
        // The range goes to X for a horizontal value axis and to Y otherwise, matching ReadData.
        if (this.CreateContext().IsHorizontal())
        {
            this.MinX(min);
            this.MaxX(max);
            return;
        }
        this.MinY(min);
        this.MaxY(max);
    }

    protected internal override void Flush()
    {
        this.SetPoints(new List<DataPoint2>());
        this.SetIndexMap(new Dictionary<int, int>());
        // Items whose resolved category is at or beyond the active name count are dropped.
        int count = this.GetSplineModel().GetActiveNames().Count;
        Element3 axis = this.CreateContext();
        int index = 0;
        foreach (IndexedBase item in this.GetItems())
        {
            DataPoint2 point = item as DataPoint2;
            // Keeps only DataPoint2 items inside the category count whose value the axis accepts.
            // The index counts every item, so the map records where each kept point sits among all
            // items.
            if (point != null && item.ResolveIndex(index) < count && axis.IsValidValue(point.GetOpacity()))
            {
                this.GetIndexMap().Add(this.GetPoints().Count, index);
                this.GetPoints().Add(point);
            }
            index++;
        }
    }

    protected virtual string FormatLabel(DataPoint2 point, object series, int position)
    {
        SplineModel model = this.GetSplineModel();
        Element3 axis = this.CreateContext();
        return FormatHelpers.FormatTemplate(this.GetCulture(), this.GetTitle(), series, new object[]
        {
            this.GetLabel(),
            model.FormatValue(position),
            axis.FormatValue(point.GetOpacity())
        });
    }

    /// <summary>
    /// Returns false for NaN and both infinities; the axis argument is not consulted.
    /// </summary>
    protected virtual bool IsFiniteValue(double value, Element3 axis)
    {
        if (double.IsNaN(value))
        {
            return false;
        }
        return !double.IsInfinity(value);
    }

    protected virtual void DrawConnector(RenderContext context, Bounds area, double top, double offset, double width, DataPoint2 point, Bounds rectangle)
    {
        // A point's own color wins unless it is white. Then the series brush is used, replaced by
        // HighlightBrush for negative values when that brush is not empty. The rectangle is drawn
        // clipped to area.
        ArgbColor color = point.GetColor();
        if (color.IsWhite())
        {
            color = this.ResolvedBrush();
            if (point.GetOpacity() < 0.0)
            {
                if (!this.HighlightBrush().IsEmpty())
                {
                    color = this.HighlightBrush();
                }
            }
        }
        DrawingExtensions.DrawIntersectedRect(context, area, rectangle, this.ResolveChain(color, -1), this.FallbackBrush(), this.Thickness());
    }
}
