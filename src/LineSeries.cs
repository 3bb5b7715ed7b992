/*
 * Draws each data item as a rectangle along the range axis, which is the X axis, spanning from the
 * item's minimum to its maximum. Each rectangle sits inside a category cell placed by the Y axis,
 * which must be a SplineModel. Finish rebinds Points from the source items when they exist. Flush
 * then copies into DataPoints only the items whose two values the range axis accepts, with
 * IndexMap recording each item's original row. Close stores the overall extent as MinX and MaxX,
 * and ReadData widens the X axis to cover it. Write rebuilds Shapes in DataPoints order, and
 * FindCandidate relies on that alignment to turn a hit rectangle back into its item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class LineSeries : CategorySeriesBase, VariantSeries
{
    /// <summary>
    /// Assigned in Reset2 only when Brush reports IsWhite. ActualBrush passes it to ReplaceIfWhite.
    /// </summary>
    private ArgbColor defaultBrush;
    private double barWidth;
    private ArgbColor brush;
    /// <summary>
    /// The raw items. Finish clears and refills this list whenever source items are bound.
    /// </summary>
    private IList<Measurement> points;
    private ArgbColor outline;
    private string label;
    private string tooltipFormat;
    private double strokeWidth;
    private string valueFormat;
    private string title;
    private ArgbColor background;
    private double offset;
    /// <summary>
    /// Screen rectangles from the most recent Write. Index i matches DataPoints index i.
    /// </summary>
    private IList<Bounds> shapes;
    /// <summary>
    /// The subset of Points that passed the range-axis check in Flush, in their original order.
    /// </summary>
    private IList<Measurement> dataPoints;
    /// <summary>
    /// Maps a DataPoints index to its Points index. For example, if Points[1] is rejected,
    /// DataPoints[1] maps to 2.
    /// </summary>
    private Dictionary<int, int> indexMap;
    /// <summary>
    /// Points starts as an empty list, so Finish, Flush and GetItems can use it before any binding.
    /// </summary>
    public LineSeries()
    {
        Points(new List<Measurement>());
        Brush(NamedColors.NearTransparentBlack);
        Outline(NamedColors.NearTransparentBlack);
        Background(NamedColors.Black);
        Offset(1.0);
        BarWidth(1.0);
        SetTitle("Points");
        StrokeWidth(4.0);
        TooltipFormat("Text");
    }
    public double BarWidth()
    {
        
        return barWidth;
    }
    public void BarWidth(double value)
    {
        barWidth = value;
    }
    public ArgbColor Brush()
    {
        
        return brush;
    }
    public void Brush(ArgbColor value)
    {
        brush = value;
    }
    public ArgbColor ActualBrush()
    {
        return Brush().ReplaceIfWhite(defaultBrush);
    }
    public bool IsStackable
    {
        get { return true; }
    }
    public IList<Measurement> Points()
    {
        
        return points;
    }
    private void Points(IList<Measurement> value)
    {
        points = value;
    }
    public ArgbColor Outline()
    {
        return outline;
    }
    public void Outline(ArgbColor value)
    {
        outline = value;
    }

    public string Label()
    {
        
        return label;
    }
    public void Label(string value)
    {
        label = value;
    }
    public string TooltipFormat()
    {
        
        return tooltipFormat;
    }
    public void TooltipFormat(string value)
    {
        tooltipFormat = value;
    }
    public double StrokeWidth()
    {
        
        return strokeWidth;
    }
    public void StrokeWidth(double value)
    {
        strokeWidth = value;
    }
    public string ValueFormat()
    {
        
        return valueFormat;
    }
    public void ValueFormat(string value)
    {
        valueFormat = value;
    }
    public string Title()
    {
        
        return title;
    }
    public void Title(string value)
    {
        title = value;
    }

    /// <summary>
    /// The empty group name is also returned by Format and looked up by Write to place the group
    /// within each cell.
    /// </summary>
    public string StackGroup
    {
        get { return string.Empty; }
    }

    /// <summary>Interval bars always stack, in the group StackGroup names.</summary>
    public bool AutoRange()
    {
        return true;
    }

    public string Format()
    {
        return StackGroup;
    }
    public ArgbColor Background()
    {
        return background;
    }
    public void Background(ArgbColor value)
    {
        background = value;
    }
    public double Offset()
    {
        return offset;
    }
    public void Offset(double value)
    {
        offset = value;
    }

    protected internal IList<Bounds> Shapes()
    {
        
        return shapes;
    }
    protected internal void Shapes(IList<Bounds> value)
    {
        shapes = value;
    }
    protected internal IList<Measurement> DataPoints()
    {
        
        return dataPoints;
    }
    protected internal void DataPoints(IList<Measurement> value)
    {
        dataPoints = value;
    }
    protected internal Dictionary<int, int> IndexMap()
    {
        
        return indexMap;
    }
    protected internal void IndexMap(Dictionary<int, int> value)
    {
        indexMap = value;
    }

    /// <summary>
    /// Scans the rectangles in order, so the first one containing the point wins. Returns null when
    /// none contains it. The item is fetched through IndexMap, so it is the original row and not
    /// the filtered index.
    /// </summary>
    public override HitResult FindCandidate(Point2D point, bool nearest)
    {
        for (int i = 0; i < (this.Shapes().Count); i++)
        {
            if (this.Shapes()[i].Contains(point))
            {
                var newCategory = (Measurement)this.GetItem(this.IndexMap()[i]);
                var drawIndex = newCategory.ResolveIndex(i);
                // The hit position is the midpoint of the two values, so a maximum of 8 and a
                // minimum of 2 give 5.
                var center = (this.DataPoints()[i].GetMaximum() + this.DataPoints()[i].GetMinimum()) / 2;
                var p = new DoublePoint(drawIndex, center);
                var ma = this.GetSplineModel();
                var ha = this.RangeAxis();
                var f = new HitResult();
                f.SetSeries(this);
                f.SetDataPoint(p);
                f.SetPosition(point);
                f.SetItem(newCategory);
                f.SetIndex(i);
                // The template receives seven values in this order: the series label, the Y-axis
                // title, the formatted category, the range-axis title, the formatted maximum and
                // minimum, and the item's label. A missing axis title becomes an empty string.
                f.SetText(FormatHelpers.FormatTemplate(this.GetCulture(), this.GetTitle(), newCategory, new object[] {
                this.GetLabel(),
                ma.Title() ?? "",
                ma.Format(drawIndex),
                ha.Title() ?? "",
                ha.FormatValue(this.DataPoints()[i].GetMaximum()),
                ha.FormatValue(this.DataPoints()[i].GetMinimum()),
                this.DataPoints()[i].GetLabel(),
            }));
                return f;
            }
        }
        return null;
    }

    public bool IsValidValue(double x, Element3 axis)
    {
        // Only NaN and the two infinities are rejected. Any finite double, even one as large as
        // 1e308, passes.
        if (Convert.ToBoolean(false | double.IsNaN(x) | double.IsInfinity(x)))
        {
            return false;
        }
        else
            return true;
    }
    public override void Write(RenderContext context)
    {
        // Shapes is replaced before the empty check, so an empty series leaves no stale hit areas
        // from an earlier draw.
        this.Shapes(new List<Bounds>());
        if (this.DataPoints().Count == 0)
        {
            return;
        }
        var ptr = this.CreateSegment();
        var ma = this.GetSplineModel();
        var cellWidth = this.GetBarWidth();
        var groupPosition = ma.GetTermPosition(this.StackGroup);
        for (int i = 0; i < this.DataPoints().Count; i++)
        {
            var pc = this.DataPoints()[i];
            var drawIndex = pc.ResolveIndex(i);
            // The cell starts at the computed boundary and is cellWidth wide. The rectangle runs
            // from the maximum at the cell start to the minimum at the cell end.
            var position = ma.ComputeBoundary(drawIndex, groupPosition, cellWidth);
            var p1 = this.ToScreenPoint(pc.GetMaximum(), position);
            var p2 = this.ToScreenPoint(pc.GetMinimum(), position + cellWidth);
            var rect1 = Bounds.FromCorners(p1.X(), p1.Y(), p2.X(), p2.Y());
            this.Shapes().Add(rect1);
            DrawingExtensions.DrawIntersectedRect(context, ptr, rect1, this.ResolveChain(pc.GetBrush().ReplaceIfWhite(this.ActualBrush()), -1), this.Background(), this.Offset());
            // A label is drawn only when TooltipFormat is non-null. The constructor sets it to
            // "Text", so labels appear by default.
            if (this.TooltipFormat() != null)
            {
                string labelString = FormatHelpers.FormatTemplate(this.GetCulture(), this.TooltipFormat(), this.GetItem(this.IndexMap()[i]), new object[]
                {
                pc.GetMaximum(),
                pc.GetMinimum(),
                pc.GetLabel(),
            });
                var center = new Point2D((rect1.Left() + rect1.Right()) / 2, (rect1.Bottom() + rect1.Top()) / 2);
                DrawingExtensions.DrawLabel(context, ptr, center, labelString, this.CreateStyle(), this.ResolveFormat(), this.ResolveNumericValue(), this.GetWidth(), 0.0, HorizontalAlign.Center, VerticalAlign.Middle, null);
            }
        }
    }

    /// <summary>
    /// Draws a legend square whose side is 80% of the bounds' height, centred in the bounds. Bounds
    /// with a top of 20 and a bottom of 10 give an 8 by 8 square.
    /// </summary>
    public override void WriteWith(RenderContext context, Bounds bounds)
    {
        var centerX = (bounds.Left() + bounds.Right()) / 2;
        var centerY = (bounds.Bottom() + bounds.Top()) / 2;
        var width = (bounds.Top() - bounds.Bottom()) * 0.8;
        var height = width;
        DrawingExtensions.DrawRectangleOutline(context, new Bounds(centerX - 0.5 * width, centerY - 0.5 * height, width, height), this.ResolveChain(this.ActualBrush(), -1), this.Background(), this.Offset());
    }
    public override double GetWeight()
    {
        return BarWidth();
    }
    public override IList<IndexedBase> GetItems()
    {
        return this.Points().Cast<IndexedBase>().ToList();
    }
    /// <summary>
    /// Reports true for either of the series' two axes and false for any other axis.
    /// </summary>
    protected internal override bool TryReadChunk(Element3 box)
    {
        if (this.XAxis() == box)
        {
            return true;
        }
        else
        {
            return this.YAxis() == box;
        }
    }
    protected internal override void Reset2()
    {
        if (this.Brush().IsWhite())
        {
            this.defaultBrush = this.GetHost().GetDefaultColor();
        }
    }
    /// <summary>
    /// Uses the extent that Close stored, so Close must run before this for the range axis to cover
    /// the data.
    /// </summary>
    protected internal override void ReadData()
    {
        this.XAxis().Include(this.MinX());
        this.XAxis().Include(this.MaxX());
    }
    protected internal override void Finish()
    {
        // Without source items, Points is left exactly as it is.
        if (this.GetSourceItems() != null)
        {
            this.Points().Clear();
            var binder = new DataBinder<Measurement>();
            // The column names come from Title and ValueFormat, not from the title passed to
            // SetTitle.
            binder.AddColumn(this.Title(), double.NaN);
            binder.AddColumn(this.ValueFormat(), double.NaN);
            // The factory is cached in a static field shared by all instances. It is created on
            // first use and reused afterwards.
            var factory = FactoryHolder.itemFactory;
            if (factory == null)
            {
                factory = FactoryHolder.Default.CreateMeasurement;
                FactoryHolder.itemFactory = factory;
            }
            binder.Fill(this.Points(), this.GetSourceItems(), factory);
        }
    }
    /// <summary>
    /// Both values of every item are taken into both bounds, so the extent covers each item
    /// whichever of its values is larger. With an empty or null DataPoints, MinX and MaxX keep
    /// their previous values.
    /// </summary>
    protected internal override void Close()
    {
        base.Close();
        if (this.DataPoints() == null || this.DataPoints().Count == 0)
        {
            return;
        }
        var minValue = double.MaxValue;
        var maxValue = double.MinValue;
        foreach (var catArray in this.DataPoints())
        {
            minValue = Math.Min(minValue, catArray.GetMaximum());
            minValue = Math.Min(minValue, catArray.GetMinimum());
            maxValue = Math.Max(maxValue, catArray.GetMaximum());
            maxValue = Math.Max(maxValue, catArray.GetMinimum());
        }
        this.MinX(minValue);
        this.MaxX(maxValue);
    }
    /// <summary>
    /// Both the filtered list and the index map are rebuilt together, so their indices stay
    /// aligned. An item is kept only if the range axis accepts both its maximum and its minimum.
    /// </summary>
    protected internal override void Flush()
    {
        this.DataPoints(new List<Measurement>());
        this.IndexMap(new Dictionary<int, int>());
        var box = this.RangeAxis();
        for (int i = 0; i < this.Points().Count; i++)
        {
            var catArray = this.Points()[i];
            if (box.IsValidValue(catArray.GetMaximum()) && box.IsValidValue(catArray.GetMinimum()))
            {
                this.IndexMap().Add(this.DataPoints().Count, i);
                this.DataPoints().Add(catArray);
            }
        }
    }
    /// <summary>
    /// Divides the configured width by one plus the smoothing value, then by the maximum weight. A
    /// width of 1.0, smoothing of 0.5 and maximum weight of 2 give 1 / 1.5 / 2, about 0.333.
    /// </summary>
    protected override double GetBarWidth()
    {
        var defaultArcSegments = this.GetSplineModel();
        return BarWidth() / (1 + defaultArcSegments.GetSmoothing()) / defaultArcSegments.GetMaxWeight();
    }
    /// <summary>
    /// Throws InvalidOperationException when the Y axis is not a SplineModel.
    /// </summary>
    protected override SplineModel GetSplineModel()
    {
        var nMinOrConst = this.YAxis() as SplineModel;
        if (nMinOrConst == null)
        {
            throw new InvalidOperationException("The ParentLayer is not IFeatureLayerMethods. IFeatureLayerMethods can not be null.");
        }
        else
            return nMinOrConst;
    }
    protected override object GetItem(int row)
    {
        // Falls back to the base lookup when source items are bound or Points is null or empty.
        // Otherwise the row indexes Points directly.
        if (this.GetSourceItems() != null || this.Points() == null || this.Points().Count == 0)
        {
            return base.GetItem(row);
        }
        else
            return this.Points()[row];
    }
    /// <summary>
    /// The value axis is the X axis. Flush, Close, ReadData and FindCandidate all go through it.
    /// </summary>
    private Element3 RangeAxis()
    {
        return this.XAxis();
    }

    [Serializable]
    private sealed partial class FactoryHolder
    {
        public static Func<IList<object>, Measurement> itemFactory;
        public static readonly FactoryHolder Default = new FactoryHolder();

        /// <summary>An item from the two bound field values, in the order the columns were added.</summary>
        public Measurement CreateMeasurement(IList<object> values)
        {
            return new Measurement(Convert.ToDouble(values[0]), Convert.ToDouble(values[1]));
        }
    }
}
