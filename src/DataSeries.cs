/*
 * Holds and draws a chart series of data points shown as markers, taking its points either from
 * the Points list or from source items that Finish turns into LocalPoints. ActualPointsList picks
 * between the two, and every later step reads through it. Close then computes the data extents and
 * widens any color axis, Write draws the markers and optional labels, and FindCandidate hit-tests
 * the nearest marker for a tooltip. Finish has to run after source items are set and before these
 * readers, or LocalPoints may still be null. ReadHeader resolves ColorAxis and Reset2 captures a
 * default fill, and both feed drawing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal abstract class DataSeries<T> : ChartSeries where T : IDataPoint
{
    /// <summary>
    /// Points added in code. They are used only when GetSourceItems() returns null.
    /// </summary>
    private readonly List<T> m_internalPoints = new List<T>();

    /// <summary>
    /// Host default color captured by Reset2. It is only set when MarkerFill.IsWhite(), and
    /// ActualMarkerFill passes it to ReplaceIfWhite.
    /// </summary>
    private ArgbColor m_defaultMarkerFill;
    private string m_labelFormatString;
    private double m_labelMargin;
    private Func<object, T> m_translationFunction;
    private int m_binSize;
    private IRenderable m_colorAxis;
    private string m_colorAxisKey;
    private string m_dataFieldX;
    private string m_dataFieldY;
    private string m_dataFieldSize;
    private string m_dataFieldValue;
    private string m_dataFieldTag;
    private ArgbColor m_markerFill;
    private Point2D[] m_markerOutline;
    private double m_markerSize;
    private ArgbColor m_markerStroke;
    private double m_markerStrokeThickness;
    private LabelPosition2 m_markerType;
    private double m_maxValue;
    private double m_minValue;
    /// <summary>
    /// Points built from source items by UpdateLocalPoints. This may be the caller's own
    /// List&lt;T&gt; rather than a copy.
    /// </summary>
    private List<T> m_localPoints;
    /// <summary>
    /// False while LocalPoints is the caller's source list. ResetPointsListToFieldValue checks it
    /// so it never clears that list.
    /// </summary>
    private bool m_ownsLocalPoints;

    /// <summary>
    /// Defaults: a square 5-unit marker with a 1-unit stroke, and labels 6 units from their point.
    /// </summary>
    protected DataSeries()
    {
        MarkerFill = NamedColors.NearTransparentBlack;
        MarkerSize = 5;
        MarkerType = LabelPosition2.Square;
        MarkerStroke = NamedColors.NearTransparentBlack;
        MarkerStrokeThickness = 1;
        LabelMargin = 6;
    }

    /// <summary>
    /// Called by UpdateLocalPoints only when source items exist, no translation function or typed
    /// list or sequence applies, and both DataFieldX and DataFieldY are set.
    /// </summary>
    protected abstract void InitializeBindings();

    public List<T> Points
    {
        get { return m_internalPoints; }
    }

    public string LabelFormatString
    {
        get { return m_labelFormatString; }
        set { m_labelFormatString = value; }
    }

    public double LabelMargin
    {
        get { return m_labelMargin; }
        set { m_labelMargin = value; }
    }

    public Func<object, T> TranslationFunction
    {
        get { return m_translationFunction; }
        set { m_translationFunction = value; }
    }

    public int BinSize
    {
        get { return m_binSize; }
        set { m_binSize = value; }
    }

    public IRenderable ColorAxis
    {
        get { return m_colorAxis; }
        private set { m_colorAxis = value; }
    }

    public string ColorAxisKey
    {
        get { return m_colorAxisKey; }
        set { m_colorAxisKey = value; }
    }

    public string DataFieldX
    {
        get { return m_dataFieldX; }
        set { m_dataFieldX = value; }
    }

    public string DataFieldY
    {
        get { return m_dataFieldY; }
        set { m_dataFieldY = value; }
    }

    public string DataFieldSize
    {
        get { return m_dataFieldSize; }
        set { m_dataFieldSize = value; }
    }

    public string DataFieldValue
    {
        get { return m_dataFieldValue; }
        set { m_dataFieldValue = value; }
    }

    public string DataFieldTag
    {
        get { return m_dataFieldTag; }
        set { m_dataFieldTag = value; }
    }

    public ArgbColor MarkerFill
    {
        get { return m_markerFill; }
        set { m_markerFill = value; }
    }

    public ArgbColor ActualMarkerFill
    {
        // Hands the Reset2-captured host color to ReplaceIfWhite along with the configured fill.
        get { return MarkerFill.ReplaceIfWhite(m_defaultMarkerFill); }
    }

    public Point2D[] MarkerOutline
    {
        get { return m_markerOutline; }
        set { m_markerOutline = value; }
    }

    public double MarkerSize
    {
        get { return m_markerSize; }
        set { m_markerSize = value; }
    }

    public ArgbColor MarkerStroke
    {
        get { return m_markerStroke; }
        set { m_markerStroke = value; }
    }

    public double MarkerStrokeThickness
    {
        get { return m_markerStrokeThickness; }
        set { m_markerStrokeThickness = value; }
    }

    public LabelPosition2 MarkerType
    {
        get { return m_markerType; }
        set { m_markerType = value; }
    }

    public double MaxValue
    {
        get { return m_maxValue; }
        private set { m_maxValue = value; }
    }

    public double MinValue
    {
        get { return m_minValue; }
        private set { m_minValue = value; }
    }

    public ReadOnlyCollection<T> ActualPoints
    {
        get
        {
            // Null when source items exist but Finish has not yet built LocalPoints. Otherwise it
            // wraps the live list and does not copy it.
            if (ActualPointsList == null)
            {
                return null;
            }
            return new ReadOnlyCollection<T>(ActualPointsList);
        }
    }

    protected List<T> ActualPointsList
    {
        get
        {
            if (GetSourceItems() != null)
            {
                return LocalPoints;
            }
            return m_internalPoints;
        }
    }

    protected List<T> LocalPoints
    {
        get { return m_localPoints; }
        set { m_localPoints = value; }
    }

    protected bool OwnsLocalPoints
    {
        get { return m_ownsLocalPoints; }
        set { m_ownsLocalPoints = value; }
    }

    /// <summary>
    /// Returns the in-range point whose screen position is nearest to position, with its tooltip
    /// text. It returns null without axes, when interpolation is requested, or when there are no
    /// points.
    /// </summary>
    public override HitResult FindCandidate(Point2D position, bool interpolate)
    {
        if (XAxis() == null || YAxis() == null)
        {
            return null;
        }
        if (interpolate)
        {
            return null;
        }

        HitResult tempMatch;
        int i;
        List<T> points = ActualPointsList;
        if (points == null || points.Count == 0)
        {
            return null;
        }
        Point2D screenPoint;
        HitResult bestMatch = null;
        double currentSeparation = double.MaxValue;
        // i counts every point, in range or not, so it stays equal to the point's index in
        // ActualPointsList for GetItem and SetIndex.
        i = 0;

        string xaxisTitle = XAxis().Title();
        if (xaxisTitle == null)
        {
            // A fallback title from the string table is used when an axis has no title.
            xaxisTitle = StringTable.Lookup(1354098691);
        }
        string yaxisTitle = YAxis().Title();
        if (yaxisTitle == null)
        {
            yaxisTitle = StringTable.Lookup(1354099195);
        }
        string colorAxisTitle = ColorAxis != null ? ((Element3)ColorAxis).Title() : null;
        if (colorAxisTitle == null)
        {
            colorAxisTitle = StringTable.Lookup(1354050432);
        }

        foreach (T point in points)
        {
            // Points outside either axis's actual range can't be hit.
            if (point.GetFirst() < XAxis().GetActualMinimum() || point.GetFirst() > XAxis().GetActualMaximum() || point.GetSecond() < YAxis().GetActualMinimum() || point.GetSecond() > YAxis().GetActualMaximum())
            {
                i++;
            }
            else
            {
                screenPoint = ToScreenPoint(point.GetFirst(), point.GetSecond());
                double dx = screenPoint.x - position.x;
                double dy = screenPoint.y - position.y;
                // Squared distance avoids a square root and still orders candidates. The strict
                // comparison keeps the earlier point on ties. For example, a marker 3 px right and
                // 4 px below the cursor scores 25.
                double squaredDistanceToTested = dx * dx + dy * dy;
                if (squaredDistanceToTested < currentSeparation)
                {
                    // The source item is preferred for templating, and the point itself stands in
                    // when GetItem returns null.
                    object translatedPoint = GetItem(i) ?? point;
                    object valueField = null;
                    // Only a finite fourth value is passed to the template. NaN or infinity leaves
                    // that slot null.
                    if (!double.IsNaN(point.GetFourth()) && !double.IsInfinity(point.GetFourth()))
                    {
                        valueField = point.GetFourth();
                    }
                    tempMatch = new HitResult();
                    tempMatch.SetSeries(this);
                    tempMatch.SetDataPoint(new DoublePoint(point.GetFirst(), point.GetSecond()));
                    tempMatch.SetPosition(screenPoint);
                    tempMatch.SetItem(translatedPoint);
                    tempMatch.SetIndex(i);
                    // Template arguments are in this order: label, x title, formatted x, y title,
                    // formatted y, color-axis title, value.
                    tempMatch.SetText(FormatHelpers.FormatTemplate(GetCulture(), GetTitle(), translatedPoint, new object[] { GetLabel(), xaxisTitle, XAxis().FormatValue(point.GetFirst()), yaxisTitle, YAxis().FormatValue(point.GetSecond()), colorAxisTitle, valueField }));
                    bestMatch = tempMatch;
                    currentSeparation = squaredDistanceToTested;
                }
                i++;
            }
        }
        return bestMatch;
    }

    /// <summary>
    /// Sorts valid points into three sets: selected, color-axis groups and plain. It then draws
    /// groups, then plain, then selected, and labels last, all inside the series clip.
    /// </summary>
    public override void Write(RenderContext rc)
    {
        List<T> points = ActualPointsList;
        if (points == null || points.Count == 0)
        {
            return;
        }

        Bounds clippingRect = CreateSegment();
        int count = points.Count;
        List<Point2D> points1 = new List<Point2D>(count);
        List<double> markerSizes = new List<double>(count);
        List<Point2D> points2 = new List<Point2D>();
        List<double> markerSizesInSelect = new List<double>(count);
        Dictionary<int, IList<Point2D>> groupToPointListMap = new Dictionary<int, IList<Point2D>>();
        Dictionary<int, IList<double>> groupToSizeListMap = new Dictionary<int, IList<double>>();
        bool hasStore = HasStore();
        for (int i = 0; i < count; i++)
        {
            DoublePoint point = new DoublePoint(points[i].GetFirst(), points[i].GetSecond());
            if (IsValidPoint(point))
            {
                double size = double.NaN;
                double value = double.NaN;
                T p = points[i];
                // A null point keeps NaN size and value, so its size falls back to MarkerSize and
                // it is left out of any color group.
                if (p != null)
                {
                    size = p.GetThird();
                    value = p.GetFourth();
                }
                if (double.IsNaN(size))
                {
                    size = MarkerSize;
                }
                Point2D viewPoint = ToScreenPoint(point.GetX(), point.GetY());
                // Selection wins over color grouping. A selected point goes only into the selected
                // set, whatever its value.
                if (hasStore && ContainsItem(i))
                {
                    points2.Add(viewPoint);
                    markerSizesInSelect.Add(size);
                }
                else if (ColorAxis != null)
                {
                    // With a color axis, a point whose value is NaN is drawn in no set at all.
                    if (!double.IsNaN(value))
                    {
                        // Points whose values map to the same color-axis index share one list, so
                        // each color gets one DrawMarkers call.
                        int group = ColorAxis.IndexOf(value);
                        if (!groupToPointListMap.ContainsKey(group))
                        {
                            groupToPointListMap.Add(group, new List<Point2D>());
                            groupToSizeListMap.Add(group, new List<double>());
                        }
                        groupToPointListMap[group].Add(viewPoint);
                        groupToSizeListMap[group].Add(size);
                    }
                }
                else
                {
                    points1.Add(viewPoint);
                    markerSizes.Add(size);
                }
            }
        }
        // The screen position of (MaxX(), MinY()) is passed to every DrawMarkers call together
        // with BinSize.
        Point2D binOffset = ToScreenPoint(MaxX(), MinY());
        // Paired with rc.ResetClip at the end. The early return above comes before this call, so
        // no reset is needed on that path.
        rc.CanDraw(clippingRect);
        if (ColorAxis != null)
        {
            // Plus, star and cross shapes are drawn with the group color as their stroke instead
            // of MarkerStroke.
            bool strokeOnly = MarkerType == LabelPosition2.Plus || MarkerType == LabelPosition2.Star || MarkerType == LabelPosition2.Cross;
            foreach (KeyValuePair<int, IList<Point2D>> item in groupToPointListMap)
            {
                ArgbColor groupColor = ColorAxis.ItemAt(item.Key);
                DrawingExtensions.DrawMarkers(rc, clippingRect, item.Value, MarkerType, MarkerOutline, groupToSizeListMap[item.Key], MarkerFill.ReplaceIfWhite(groupColor), strokeOnly ? groupColor : MarkerStroke, MarkerStrokeThickness, BinSize, binOffset);
            }
        }
        DrawingExtensions.DrawMarkers(rc, clippingRect, points1, MarkerType, MarkerOutline, markerSizes, ActualMarkerFill, MarkerStroke, MarkerStrokeThickness, BinSize, binOffset);
        // Selected markers are drawn last, with the host's GetOrigin() color used for both fill
        // and stroke.
        DrawingExtensions.DrawMarkers(rc, clippingRect, points2, MarkerType, MarkerOutline, markerSizesInSelect, GetHost().GetOrigin(), GetHost().GetOrigin(), MarkerStrokeThickness, BinSize, binOffset);
        if (LabelFormatString != null)
        {
            DrawTextWithTranslation(rc, clippingRect);
        }
        rc.ResetClip();
    }

    /// <summary>
    /// Draws one legend marker at the center of legendBox at MarkerSize, using the selected-marker
    /// color whenever the series HasStore().
    /// </summary>
    public override void WriteWith(RenderContext rc, Bounds legendBox)
    {
        double xmid = (legendBox.Left() + legendBox.Right()) / 2;
        double ymid = (legendBox.Bottom() + legendBox.Top()) / 2;
        Point2D midpoint = new Point2D(xmid, ymid);
        DrawingExtensions.DrawMarker(rc, legendBox, midpoint, MarkerType, MarkerOutline, MarkerSize, HasStore() ? GetHost().GetOrigin() : ActualMarkerFill, HasStore() ? GetHost().GetOrigin() : MarkerStroke, MarkerStrokeThickness);
    }

    protected internal override void ReadHeader()
    {
        base.ReadHeader();
        // With a key, the named axis is used only if it is an IRenderable, so otherwise ColorAxis
        // becomes null. Without a key, the host default color axis is used.
        ColorAxis = ColorAxisKey != null ? GetHost().GetAxis(ColorAxisKey) as IRenderable : GetHost().GetDefaultColorAxis();
    }

    protected internal override void Reset2()
    {
        if (MarkerFill.IsWhite())
        {
            m_defaultMarkerFill = GetHost().GetDefaultColor();
        }
    }

    /// <summary>
    /// Rebuilds LocalPoints from source items. It does nothing when there are none, and
    /// ActualPointsList then uses Points.
    /// </summary>
    protected internal override void Finish()
    {
        if (GetSourceItems() == null)
        {
            return;
        }
        UpdateLocalPoints();
    }

    protected internal override void Close()
    {
        base.Close();
        // The base Close runs first, then extents are computed from whichever list
        // ActualPointsList selects.
        RecomputeMinMax(ActualPointsList);
    }

    protected void DrawTextWithTranslation(RenderContext rc, Bounds clippingRect)
    {
        List<T> points = ActualPointsList;
        if (points == null || points.Count == 0)
        {
            return;
        }
        // Starting at -1 and incrementing first keeps i equal to the point's list index even when
        // invalid points are skipped.
        int i = -1;
        foreach (T p in points)
        {
            i++;
            DoublePoint dataPoint = new DoublePoint(p.GetFirst(), p.GetSecond());
            if (IsValidPoint(dataPoint))
            {
                // The label anchor is the marker's screen point shifted by -LabelMargin on y. A
                // label is skipped when that anchor falls outside clippingRect.
                Point2D labelPoint = ToScreenPoint(dataPoint) + new Vector2(0, -LabelMargin);
                if (clippingRect.Contains(labelPoint))
                {
                    object item = GetItem(i);
                    // LabelFormatString is applied to the source item, with the point's x and y as
                    // positional arguments.
                    string textToDraw = FormatHelpers.FormatTemplate(GetCulture(), LabelFormatString, item, new object[] { p.GetFirst(), p.GetSecond() });
                    DrawingExtensions.DrawLabel(rc, clippingRect, labelPoint, textToDraw, CreateStyle(), ResolveFormat(), ResolveNumericValue(), GetWidth(), 0, HorizontalAlign.Center, VerticalAlign.Bottom, null);
                }
            }
        }
    }

    /// <summary>
    /// Scans points whose x and y are both non-NaN. A NaN value fails every comparison, so it never
    /// changes the value extremes. For example, points (1,2,v=3) and (4,0,v=NaN) give x 1..4, y
    /// 0..2 and value 3..3.
    /// </summary>
    protected void RecomputeMinMax(List<T> mPoints)
    {
        if (mPoints == null || mPoints.Count == 0)
        {
            return;
        }
        double localMinX = double.MaxValue;
        double localMinY = double.MaxValue;
        double localMinValue = double.MaxValue;
        double localMaxX = double.MinValue;
        double localMaxY = double.MinValue;
        double localMaxValue = double.MinValue;
        foreach (T p in mPoints)
        {
            double x = p.GetFirst();
            double y = p.GetSecond();
            if (!double.IsNaN(x) && !double.IsNaN(y))
            {
                double value = p.GetFourth();
                if (x < localMinX)
                {
                    localMinX = x;
                }
                if (x > localMaxX)
                {
                    localMaxX = x;
                }
                if (y < localMinY)
                {
                    localMinY = y;
                }
                if (y > localMaxY)
                {
                    localMaxY = y;
                }
                if (value < localMinValue)
                {
                    localMinValue = value;
                }
                if (value > localMaxValue)
                {
                    localMaxValue = value;
                }
            }
        }
        // The MaxValue/MinValue sentinels mean no point qualified, and in that case the stored
        // extents are left unchanged.
        if (localMinX < double.MaxValue)
        {
            // The smallest x found is passed to MaxX, and likewise each extreme goes to the call
            // shown in the lines below.
            MaxX(localMinX);
        }
        if (localMinY < double.MaxValue)
        {
            MaxY(localMinY);
        }
        if (localMaxX > double.MinValue)
        {
            MinX(localMaxX);
        }
        if (localMaxY > double.MinValue)
        {
            MinY(localMaxY);
        }
        if (localMinValue < double.MaxValue)
        {
            MinValue = localMinValue;
        }
        if (localMaxValue > double.MinValue)
        {
            MaxValue = localMaxValue;
        }
        // The color axis is widened to cover the value range, including earlier MinValue/MaxValue
        // if no value in this list was usable.
        Element3 colorAxis = ColorAxis as Element3;
        if (colorAxis != null)
        {
            colorAxis.Include(MinValue);
            colorAxis.Include(MaxValue);
        }
    }

    /// <summary>
    /// The NaN starting values let the first point seed both extremes. A later NaN value replaces
    /// nothing, so values NaN, 5, 2 give min 2 and max 5. The result is NaN only if every value is
    /// NaN.
    /// </summary>
    protected void RecomputeMinMax(IList<IDataPoint> mPoints)
    {
        if (mPoints == null || mPoints.Count == 0)
        {
            return;
        }
        double localMinValue = double.NaN;
        double localMaxValue = double.NaN;
        foreach (IDataPoint point in mPoints)
        {
            double value = point.GetFourth();
            if (value < localMinValue || double.IsNaN(localMinValue))
            {
                localMinValue = value;
            }
            if (value > localMaxValue || double.IsNaN(localMaxValue))
            {
                localMaxValue = value;
            }
        }
        MinValue = localMinValue;
        MaxValue = localMaxValue;
        Element3 colorAxis = ColorAxis as Element3;
        if (colorAxis != null)
        {
            colorAxis.Include(MinValue);
            colorAxis.Include(MaxValue);
        }
    }

    /// <summary>
    /// Gives LocalPoints an empty list that this series owns. A borrowed source list gets a new
    /// list instead of being cleared, so the caller's data is never emptied.
    /// </summary>
    protected void ResetPointsListToFieldValue()
    {
        if (!OwnsLocalPoints || LocalPoints == null)
        {
            LocalPoints = new List<T>();
        }
        else
        {
            LocalPoints.Clear();
        }
        OwnsLocalPoints = true;
    }

    /// <summary>
    /// Builds LocalPoints from source items, trying each way in this order: TranslationFunction,
    /// then a List&lt;T&gt; shared as-is, then any IEnumerable&lt;T&gt; copied, then item-by-item
    /// unwrapping, and finally subclass bindings.
    /// </summary>
    private void UpdateLocalPoints()
    {
        if (TranslationFunction != null)
        {
            ResetPointsListToFieldValue();
            foreach (object item in GetSourceItems())
            {
                LocalPoints.Add(TranslationFunction(item));
            }
            return;
        }

        List<T> sourceList = GetSourceItems() as List<T>;
        if (sourceList != null)
        {
            // The source list is shared, not copied, so later changes to it show up in
            // ActualPointsList.
            LocalPoints = sourceList;
            OwnsLocalPoints = false;
            return;
        }

        // Resetting here gives the remaining branches, including InitializeBindings, a fresh owned
        // list.
        ResetPointsListToFieldValue();
        IEnumerable<T> sourceSequence = GetSourceItems() as IEnumerable<T>;
        if (sourceSequence != null)
        {
            LocalPoints.AddRange(sourceSequence);
            return;
        }

        if (DataFieldX == null || DataFieldY == null)
        {
            // Without both x and y field names, items that are already T are added directly and
            // SourceWrapper values are unwrapped. Any other item is skipped.
            foreach (object item in GetSourceItems())
            {
                if (item is T)
                {
                    LocalPoints.Add((T)item);
                }
                else
                {
                    SourceWrapper wrapper = item as SourceWrapper;
                    if (wrapper != null)
                    {
                        // The double cast throws InvalidCastException if the wrapped value is not
                        // a T.
                        LocalPoints.Add((T)(object)wrapper.GetValue());
                    }
                }
            }
            return;
        }

        InitializeBindings();
    }
}

/// <summary>
/// Marker shapes used as MarkerType. Cross, Plus and Star are the stroke-only shapes when a color
/// axis colors the markers.
/// </summary>
internal enum LabelPosition2
{
    None = 0,
    Circle = 1,
    Square = 2,
    Diamond = 3,
    Triangle = 4,
    Cross = 5,
    Plus = 6,
    Star = 7,
    Custom = 8
}
