/*
 * Draws a series of filled rectangles, each a BoundingBox with two corners and a depth, colored
 * through a color axis. Finish builds actualItems from the base source in one of three ways: by
 * running the item selector on each element, by sharing a source that already is a
 * List<BoundingBox>, or by copying any other IEnumerable<BoundingBox>. Without a source, the
 * separately held emptyItems list is used. Reset2 resolves the color axis, Close derives the x/y
 * range and the depth range, and ReadData widens the color axis to cover the depth range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PlotSeries : ChartSeries
{
    /// <summary>
    /// Can be the caller's own source list, which ownsActualItems tracks.
    /// </summary>
    private List<BoundingBox> actualItems;

    /// <summary>
    /// False while actualItems is the source list itself, so ResetActualItems allocates a new list
    /// rather than clearing data it does not own.
    /// </summary>
    private bool ownsActualItems;

    private double minimum;

    private double maximum;

    private IRenderable axis;

    private string axisKey;

    private string numberFormat;

    /// <summary>
    /// Depth labels are drawn only when this is positive, and the constructor starts it at 0.
    /// </summary>
    private double gap;

    private bool visible;

    /// <summary>
    /// When set, Finish maps every source element through it, whatever type the source has.
    /// </summary>
    private Func<object, BoundingBox> itemSelector;

    /// <summary>
    /// Stands in for actualItems whenever there is no source, and GetItem indexes into it in that
    /// case.
    /// </summary>
    private readonly List<BoundingBox> emptyItems = new List<BoundingBox>();

    public PlotSeries()
    {
        SetTitle(StringTable.Lookup(1353978576));
        SetNumberFormat(StringTable.Lookup(1353978494));
        SetGap(0.0);
    }

    public double GetMinimum()
    {
        return minimum;
    }

    private void SetMinimum(double what)
    {
        minimum = what;
    }

    public double GetMaximum()
    {
        return maximum;
    }

    private void SetMaximum(double what)
    {
        maximum = what;
    }

    public IRenderable GetAxis()
    {
        return axis;
    }

    protected void SetAxis(IRenderable what)
    {
        axis = what;
    }

    public string GetTitle2()
    {
        return axisKey;
    }

    public void SetTitle2(string what)
    {
        axisKey = what;
    }

    public string GetNumberFormat()
    {
        return numberFormat;
    }

    public void SetNumberFormat(string what)
    {
        numberFormat = what;
    }

    public double GetGap()
    {
        return gap;
    }

    public void SetGap(double what)
    {
        gap = what;
    }

    public bool IsVisible()
    {
        return visible;
    }

    public void SetVisible(bool what)
    {
        visible = what;
    }

    public Func<object, BoundingBox> GetItemSelector()
    {
        return itemSelector;
    }

    public void SetItemSelector(Func<object, BoundingBox> what)
    {
        itemSelector = what;
    }

    public List<BoundingBox> GetEmptyItems()
    {
        return emptyItems;
    }

    protected List<BoundingBox> ResolveItems()
    {
        if (this.GetSourceItems() != null)
        {
            return actualItems;
        }
        return GetEmptyItems();
    }

    public override void Write(RenderContext graph)
    {
        List<BoundingBox> xyPoints = ResolveItems();
        ValidateAxes();
        Bounds drawingArea = CreateSegment();
        // Drawing is confined to the CreateSegment area, and ResetClip afterwards restores the
        // context for later drawing.
        graph.CanDraw(drawingArea);
        RenderItems(graph, drawingArea, xyPoints);
        graph.ResetClip();
    }

    protected internal override void Finish()
    {
        // With no source, actualItems is left as it is, and ResolveItems ignores it.
        if (this.GetSourceItems() == null)
        {
            return;
        }
        UpdateActualItems();
    }

    protected override object GetItem(int index)
    {
        List<BoundingBox> list = ResolveItems();
        if (this.GetSourceItems() == null && list != null && index < list.Count)
        {
            return list[index];
        }
        return base.GetItem(index);
    }

    private void ResetActualItems()
    {
        if (!ownsActualItems || actualItems == null)
        {
            actualItems = new List<BoundingBox>();
        }
        else
        {
            actualItems.Clear();
        }
        ownsActualItems = true;
    }

    private void UpdateActualItems()
    {
        if (GetItemSelector() != null)
        {
            ResetActualItems();
            foreach (object item in this.GetSourceItems())
            {
                actualItems.Add(GetItemSelector()(item));
            }
            return;
        }
        // A List<BoundingBox> source is shared rather than copied, so later edits to it are seen
        // without another Finish.
        if (this.GetSourceItems() is List<BoundingBox> list)
        {
            actualItems = list;
            ownsActualItems = false;
            return;
        }
        ResetActualItems();
        // A source of any other type leaves actualItems empty.
        if (this.GetSourceItems() is IEnumerable<BoundingBox> source)
        {
            actualItems.AddRange(source);
        }
    }

    protected void RenderItems(RenderContext graph, Bounds drawingArea, ICollection<BoundingBox> xyPoints)
    {
        foreach (BoundingBox xyPoint in xyPoints)
        {
            // Fill color comes from mapping the item's depth through the resolved color axis.
            ArgbColor color = ColorMapper.Map(GetAxis(), xyPoint.GetDepth());
            Bounds rectangle = new Bounds(ToScreenPoint(xyPoint.GetMin().GetX(), xyPoint.GetMin().GetY()), ToScreenPoint(xyPoint.GetMax().GetX(), xyPoint.GetMax().GetY()));
            // Fill only: the outline is transparent and has zero thickness.
            DrawingExtensions.DrawClippedRect(graph, drawingArea, rectangle, color, NamedColors.Transparent, 0.0);
            if (!(GetGap() > 0.0))
            {
                continue;
            }
            // The label is the depth formatted with the number format, centred in the rectangle.
            DrawingExtensions.DrawLabel(graph, drawingArea, rectangle.Center(), xyPoint.GetDepth().ToString(GetNumberFormat()), CreateStyle(), ResolveFormat(), GetGap(), GetWidth(), 0.0, HorizontalAlign.Center, VerticalAlign.Middle, null);
        }
    }

    public override HitResult FindCandidate(Point2D point, bool throwException)
    {
        DoublePoint _point = InverseTransform(point);
        if (!IsInRange(_point))
        {
            return null;
        }
        // Title of the color axis, or a lookup default when the axis is not an Element3 or has no
        // title.
        string text = ((GetAxis() as Element3)?.GetTitleText() ?? StringTable.Lookup(1354050432));
        if (ResolveItems() != null)
        {
            // The first rectangle that contains the point wins, so later overlapping rectangles
            // are never reported.
            foreach (BoundingBox item in ResolveItems())
            {
                if (!item.Contains(_point))
                {
                    continue;
                }
                HitResult result = new HitResult();
                result.SetSeries(this);
                result.SetDataPoint(_point);
                result.SetPosition(point);
                result.SetItem(null);
                // No source index is reported: the item is null and the index is -1.
                result.SetIndex(-1.0);
                // Template arguments in order: label, x title, x value, y title, y value,
                // color-axis title, depth.
                result.SetText(FormatHelpers.FormatTemplate(GetCulture(), GetTitle(), item, new object[] { GetLabel(), XAxis().GetTitleText() ?? StringTable.Lookup(1354098691), XAxis().FormatValue(_point.GetX()), YAxis().GetTitleText() ?? StringTable.Lookup(1354099195), YAxis().FormatValue(_point.GetY()), text, item.GetDepth() }));
                return result;
            }
        }
        return null;
    }

    protected internal override void Reset2()
    {
        base.Reset2();
        // A null key selects the host's default color axis; otherwise the keyed axis is used, or
        // null if it is not an IRenderable.
        SetAxis((GetTitle2() == null) ? GetHost().GetDefaultColorAxis() : (GetHost().GetAxis(GetTitle2()) as IRenderable));
    }

    protected internal void ComputeBounds()
    {
        if (ResolveItems() == null || ResolveItems().Count <= 0)
        {
            return;
        }
        // MaxX receives the smallest corner x and MinX the largest, and likewise for y; IsInRange
        // relies on this order.
        MaxX(Math.Min(ResolveItems().Min(item => item.GetMin().GetX()), ResolveItems().Min(item => item.GetMax().GetX())));
        MinX(Math.Max(ResolveItems().Max(item => item.GetMin().GetX()), ResolveItems().Max(item => item.GetMax().GetX())));
        MaxY(Math.Min(ResolveItems().Min(item => item.GetMin().GetY()), ResolveItems().Min(item => item.GetMax().GetY())));
        MinY(Math.Max(ResolveItems().Max(item => item.GetMin().GetY()), ResolveItems().Max(item => item.GetMax().GetY())));
    }

    protected internal override void Close()
    {
        base.Close();
        List<DoublePoint> list = new List<DoublePoint>();
        list.AddRange(ResolveItems().Select(item => item.GetMin()));
        list.AddRange(ResolveItems().Select(item => item.GetMax()));
        // Every corner of every rectangle feeds the series' x/y range.
        UpdateRange(list);
        ComputeBounds();
        if (ResolveItems() == null || ResolveItems().Count <= 0)
        {
            return;
        }
        // The depth range from these two lines is what ReadData later pushes into the color axis.
        SetMinimum(ResolveItems().Min(item => item.GetDepth()));
        SetMaximum(ResolveItems().Max(item => item.GetDepth()));
    }

    protected internal override void ReadData()
    {
        base.ReadData();
        Element3 element = GetAxis() as Element3;
        if (element == null)
        {
            return;
        }
        // Widens the color axis so that both extreme depths fall inside its scale.
        element.Include(GetMinimum());
        element.Include(GetMaximum());
    }

    private bool IsInRange(DoublePoint point)
    {
        // Bounds are recomputed on each hit test; with no items, the previous bounds stay in
        // place.
        ComputeBounds();
        // Example: rectangles (0,0)-(2,1) and (3,1)-(5,4) give an x span of 0 to 5 and a y span of
        // 0 to 4, so (4,2) is in range and (6,2) is not.
        if (point.GetX() < MaxX())
        {
            return false;
        }
        if (point.GetX() <= MinX())
        {
            if (point.GetY() < MaxY())
            {
                return false;
            }
            return point.GetY() <= MinY();
        }
        return false;
    }
}
