internal sealed partial class PointSeries : ChartSeries
{
    /// <summary>
    /// Fallback fill used when the series fill is white. Reset2 loads it from the host's default
    /// color, and only when XAxis4() is white, so it otherwise keeps its last value.
    /// </summary>
    private ArgbColor defaultFill;

    /// <summary>
    /// Items used when source items are set. This is either a list built by PrepareActualItems or
    /// the caller's own List&lt;Range&gt; taken as is; ownsActualItems tells which.
    /// </summary>
    private System.Collections.Generic.List<Range> actualItems;

    /// <summary>
    /// True when actualItems was created here, so it may be cleared and reused. False when it is
    /// the caller's list, which must never be cleared.
    /// </summary>
    private bool ownsActualItems;

    private ArgbColor fillColor;

    private ArgbColor secondaryColor;

    private ArgbColor outlineColor;

    private double strokeWidth;

    private double barWidth;

    private double labelOffset;

    private string labelFormat;

    private double opacity;

    private LabelPosition labelPosition;

    private bool showLabels;

    /// <summary>
    /// Gives the fill for items whose anchor color is white. The constructor sets GetDefaultColor,
    /// so such items fall back to the series fill.
    /// </summary>
    private System.Func<Range, ArgbColor> colorSelector;

    /// <summary>
    /// Maps each source item to a Range in UpdateActualItems. When it is null, the source items
    /// must already be Range values or nothing is drawn from them.
    /// </summary>
    private System.Func<object, Range> pointSelector;

    /// <summary>
    /// Backing list for Points(). GetPoints reads it only while no source items are set.
    /// </summary>
    private readonly System.Collections.Generic.List<Range> points = new System.Collections.Generic.List<Range>();

    /// <summary>
    /// Defaults: near-transparent black fill, black outline and zero stroke width. The label
    /// position is Outside, and the null label format makes DrawItems skip labels entirely.
    /// </summary>
    public PointSeries()
    {
        SetXAxis(NamedColors.NearTransparentBlack);
        SetColorAxis(NamedColors.Black);
        SetStrokeWidth(0d);
        SetTitle(StringTable.Lookup(1353978828));
        SetLabelFormat(null);
        SetLabelPosition(global::LabelPosition.Outside);
        SetColorSelector(new System.Func<Range, ArgbColor>(GetDefaultColor));
    }

    private ArgbColor GetDefaultColor(Range item)
    {
        return ComputeFill();
    }

    public ArgbColor XAxis4()
    {
        return fillColor;
    }

    public void SetXAxis(ArgbColor value)
    {
        fillColor = value;
    }

    /// <summary>
    /// Passes defaultFill to ReplaceIfWhite on the fill color. Reset2 fills defaultFill from the
    /// host only when the fill is white, so the host color can stand in for an unset fill.
    /// </summary>
    public ArgbColor ComputeFill()
    {
        return XAxis4().ReplaceIfWhite(defaultFill);
    }

    public ArgbColor YAxis4()
    {
        return secondaryColor;
    }

    public void SetYAxis(ArgbColor value)
    {
        secondaryColor = value;
    }

    public ArgbColor ColorAxis()
    {
        return outlineColor;
    }

    public void SetColorAxis(ArgbColor value)
    {
        outlineColor = value;
    }

    public double StrokeWidth()
    {
        return strokeWidth;
    }

    public void SetStrokeWidth(double value)
    {
        strokeWidth = value;
    }

    public double BarWidth()
    {
        return barWidth;
    }

    /// <summary>
    /// Only Close sets this value, taking the smallest scaled ratio among the points.
    /// </summary>
    private void SetBarWidth(double value)
    {
        barWidth = value;
    }

    public double LabelOffset()
    {
        return labelOffset;
    }

    /// <summary>
    /// Only Close sets this value, taking the largest scaled ratio among the points.
    /// </summary>
    private void SetLabelOffset(double value)
    {
        labelOffset = value;
    }

    public string LabelFormat()
    {
        return labelFormat;
    }

    public void SetLabelFormat(string value)
    {
        labelFormat = value;
    }

    /// <summary>
    /// DrawLabel uses this value as the screen distance between a label and its anchor. It is
    /// multiplied by the sign of the item's scaled ratio.
    /// </summary>
    public double Opacity()
    {
        return opacity;
    }

    public void SetOpacity(double value)
    {
        opacity = value;
    }

    public LabelPosition LabelPosition()
    {
        return labelPosition;
    }

    public void SetLabelPosition(LabelPosition value)
    {
        labelPosition = value;
    }

    public bool ShowLabels()
    {
        return showLabels;
    }

    public void SetShowLabels(bool value)
    {
        showLabels = value;
    }

    public System.Func<Range, ArgbColor> ColorSelector()
    {
        return colorSelector;
    }

    public void SetColorSelector(System.Func<Range, ArgbColor> value)
    {
        colorSelector = value;
    }

    public System.Func<object, Range> PointSelector()
    {
        return pointSelector;
    }

    public void SetPointSelector(System.Func<object, Range> value)
    {
        pointSelector = value;
    }

    public System.Collections.Generic.List<Range> Points()
    {
        return points;
    }

    /// <summary>
    /// With source items set, this returns actualItems, which Finish fills through
    /// UpdateActualItems; before Finish runs it can still be null. Otherwise it returns Points().
    /// </summary>
    protected System.Collections.Generic.List<Range> GetPoints()
    {
        if (GetSourceItems() != null)
        {
            return actualItems;
        }

        return Points();
    }

    /// <summary>
    /// The steps run in a fixed order: the item list is taken, the axes are validated, and the clip
    /// rectangle comes from the axis screen ends before drawing. ResetClip runs last so that later
    /// drawing is not clipped to this series.
    /// </summary>
    public override void Write(RenderContext rc)
    {
        System.Collections.Generic.List<Range> items = GetPoints();
        ValidateAxes();
        Bounds clippingRect = GetBounds();
        rc.CanDraw(clippingRect);
        DrawItems(rc, clippingRect, items);
        rc.ResetClip();
    }

    /// <summary>
    /// Converts the screen point to data space and rejects it when it lies outside the extents from
    /// UpdateRange. It then returns a hit for the first item, in list order, whose Intersects
    /// accepts the point.
    /// </summary>
    public override HitResult FindCandidate(Point2D point, bool interpolate)
    {
        DoublePoint dataPoint = InverseTransform(point);
        if (!IsInRange(dataPoint))
        {
            return null;
        }

        if (GetPoints() != null)
        {
            foreach (Range item in GetPoints())
            {
                if (!item.Intersects(dataPoint))
                {
                    continue;
                }

                HitResult result = new HitResult();
                result.SetSeries(this);
                result.SetDataPoint(dataPoint);
                result.SetPosition(point);
                // The hit has no item and an index of -1, so it is tied to the data point rather
                // than to a list position.
                result.SetItem(null);
                result.SetIndex(-1d);
                string xTitle = XAxis().Title() ?? StringTable.Lookup(1354098691);
                // The series title is used as the template. Its placeholders 0 to 9 take the
                // label, the x title, the formatted x, the y title, the formatted y, start, end,
                // scaled ratio, amount and slots, in that order.
                object[] arguments = new object[10];
                arguments[0] = GetLabel();
                arguments[1] = xTitle;
                arguments[2] = XAxis().FormatValue(dataPoint.GetX());
                arguments[3] = YAxis().Title() ?? StringTable.Lookup(1354099195);
                arguments[4] = YAxis().FormatValue(dataPoint.GetY());
                arguments[5] = item.GetStart();
                arguments[6] = item.GetEnd();
                arguments[7] = item.GetScaledRatio();
                arguments[8] = item.GetAmount();
                arguments[9] = item.GetSlots();
                result.SetText(FormatHelpers.FormatTemplate(GetCulture(), GetTitle(), null, arguments));
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Draws a centered square whose side is 0.8 of the legend box height. For example, a box from
    /// left 0 to right 20 and from bottom 0 to top 10 gives a center of (10, 5), a side of 8, and a
    /// square from (6, 1) to (14, 9).
    /// </summary>
    public override void WriteWith(RenderContext rc, Bounds legendBox)
    {
        double xmid = (legendBox.Left() + legendBox.Right()) / 2d;
        double ymid = (legendBox.Bottom() + legendBox.Top()) / 2d;
        double height = (legendBox.Top() - legendBox.Bottom()) * 0.8;
        double width = height;
        DrawingExtensions.DrawRectangleOutline(rc, new Bounds(xmid - 0.5 * width, ymid - 0.5 * height, width, height), ResolveOrDefault(ComputeFill(), -1), ColorAxis(), StrokeWidth());
    }

    /// <summary>
    /// Without source items, Points() is used directly and no rebuild is needed.
    /// </summary>
    protected internal override void Finish()
    {
        if (GetSourceItems() == null)
        {
            return;
        }

        UpdateActualItems();
    }

    /// <summary>
    /// When the fill is not white, defaultFill is left unchanged.
    /// </summary>
    protected internal override void Reset2()
    {
        if (XAxis4().IsWhite())
        {
            defaultFill = GetHost().GetDefaultColor();
        }
    }

    protected internal override void ReadHeader()
    {
        base.ReadHeader();
    }

    /// <summary>
    /// Sets the extents from the points: MaxX gets the lowest start or end, and MinX gets the
    /// highest. MaxY gets the lower of 0 and the lowest ratio, and MinY gets the higher of 0 and
    /// the highest ratio. With items (start 1, end 3, ratio 5) and (2, 4, -2), this gives MaxX 1,
    /// MinX 4, MaxY -2 and MinY 5.
    /// </summary>
    protected internal void UpdateRange()
    {
        // Enumerable.Min and Max throw on an empty sequence, so an empty list is skipped and the
        // extents keep their previous values.
        if (GetPoints() != null && GetPoints().Count > 0)
        {
            // Each SelectorCache delegate is created on first use and stored in its static field,
            // then reused on later calls.
            double minStart = System.Linq.Enumerable.Min<Range>(GetPoints(), SelectorCache.MinByX ?? (SelectorCache.MinByX = new System.Func<Range, double>(SelectorCache.Instance.SelectMinByX)));
            double minimum = System.Math.Min(minStart, System.Linq.Enumerable.Min<Range>(GetPoints(), SelectorCache.MinByY ?? (SelectorCache.MinByY = new System.Func<Range, double>(SelectorCache.Instance.SelectMinByY))));
            MaxX(minimum);
            MinX(System.Math.Max(System.Linq.Enumerable.Max<Range>(GetPoints(), SelectorCache.MaxByX ?? (SelectorCache.MaxByX = new System.Func<Range, double>(SelectorCache.Instance.SelectMaxByX))), System.Linq.Enumerable.Max<Range>(GetPoints(), SelectorCache.MaxByY ?? (SelectorCache.MaxByY = new System.Func<Range, double>(SelectorCache.Instance.SelectMaxByY)))));
            MaxY(System.Math.Min(System.Linq.Enumerable.Min<Range>(GetPoints(), SelectorCache.MinIndex ?? (SelectorCache.MinIndex = new System.Func<Range, int>(SelectorCache.Instance.SelectMinIndex))), System.Linq.Enumerable.Min<Range>(GetPoints(), SelectorCache.MinValue ?? (SelectorCache.MinValue = new System.Func<Range, double>(SelectorCache.Instance.SelectMinValue)))));
            MinY(System.Math.Max(System.Linq.Enumerable.Max<Range>(GetPoints(), SelectorCache.MaxIndex ?? (SelectorCache.MaxIndex = new System.Func<Range, int>(SelectorCache.Instance.SelectMaxIndex))), System.Linq.Enumerable.Max<Range>(GetPoints(), SelectorCache.MaxValue ?? (SelectorCache.MaxValue = new System.Func<Range, double>(SelectorCache.Instance.SelectMaxValue)))));
        }
    }

    protected internal override void Close()
    {
        base.Close();
        // Each rectangle is given by its two corners, (start, 0) and (end, ratio). Passing both
        // corners to the list overload of UpdateRange covers the whole bar area.
        System.Collections.Generic.List<DoublePoint> allPoints = new System.Collections.Generic.List<DoublePoint>();
        allPoints.AddRange(System.Linq.Enumerable.Select<Range, DoublePoint>(GetPoints(), SelectorCache.ToHitPoint ?? (SelectorCache.ToHitPoint = new System.Func<Range, DoublePoint>(SelectorCache.Instance.SelectHitPoint))));
        allPoints.AddRange(System.Linq.Enumerable.Select<Range, DoublePoint>(GetPoints(), SelectorCache.ToPointRange ?? (SelectorCache.ToPointRange = new System.Func<Range, DoublePoint>(SelectorCache.Instance.SelectPointRange))));
        UpdateRange(allPoints);
        UpdateRange();
        // The bar width and label offset come from the smallest and largest scaled ratio. The
        // emptiness check keeps Min and Max from throwing.
        if (GetPoints() != null && GetPoints().Count > 0)
        {
            SetBarWidth(System.Linq.Enumerable.Min<Range>(GetPoints(), SelectorCache.MinPosition ?? (SelectorCache.MinPosition = new System.Func<Range, double>(SelectorCache.Instance.SelectMinPosition))));
            SetLabelOffset(System.Linq.Enumerable.Max<Range>(GetPoints(), SelectorCache.MaxPosition ?? (SelectorCache.MaxPosition = new System.Func<Range, double>(SelectorCache.Instance.SelectMaxPosition))));
        }
    }

    protected internal override void ReadData()
    {
        base.ReadData();
    }

    /// <summary>
    /// Formats the value with LabelFormat under the series culture. A null format gives the general
    /// numeric format of double.ToString.
    /// </summary>
    protected string FormatValue(double value, int index, int count)
    {
        return value.ToString(LabelFormat(), GetCulture());
    }

    /// <summary>
    /// Without source items, a position inside Points() is returned straight from that list. Every
    /// other case goes to the base lookup.
    /// </summary>
    protected override object GetItem(int index)
    {
        System.Collections.Generic.List<Range> items = GetPoints();
        if (GetSourceItems() == null)
        {
            if (items != null && index < items.Count)
            {
                return items[index];
            }
        }

        return base.GetItem(index);
    }

    /// <summary>
    /// Each item becomes a screen rectangle from (start, 0) to (end, ratio), clipped against
    /// clippingRect. The rectangle uses GetRatio, while labels use GetScaledRatio.
    /// </summary>
    protected void DrawItems(RenderContext rc, Bounds clippingRect, System.Collections.Generic.ICollection<Range> items)
    {
        foreach (Range item in items)
        {
            ArgbColor fill = GetPointFill(item);
            Point2D bottomLeft = ToScreenPoint(item.GetStart(), 0d);
            Point2D topRight = ToScreenPoint(item.GetEnd(), item.GetRatio());
            Bounds rect = new Bounds(bottomLeft, topRight);
            DrawingExtensions.DrawIntersectedRect(rc, clippingRect, rect, fill, ColorAxis(), StrokeWidth());
            if (LabelFormat() == null)
            {
                continue;
            }

            DrawLabel(rc, clippingRect, rect, item);
        }
    }

    /// <summary>
    /// An item's own anchor color wins unless it is white. Otherwise the color selector decides,
    /// which by default returns the series fill.
    /// </summary>
    protected ArgbColor GetPointFill(Range item)
    {
        if (!item.GetAnchor().IsWhite())
        {
            return item.GetAnchor();
        }

        return ColorSelector().Invoke(item);
    }

    /// <summary>
    /// Takes the lower and upper screen coordinates of both axis ends, so the axis direction does
    /// not matter, and swaps x and y roles when the x axis is vertical. For example, x ends at 50
    /// and 450 and y ends at 300 and 20 give Bounds(50, 20, 400, 280).
    /// </summary>
    protected Bounds GetBounds()
    {
        Point2D point = XAxis().GetScreenMin();
        double screenMinX = point.X();
        point = XAxis().GetScreenMax();
        double minX = System.Math.Min(screenMinX, point.X());
        point = YAxis().GetScreenMin();
        double screenMinY = point.Y();
        point = YAxis().GetScreenMax();
        double minY = System.Math.Min(screenMinY, point.Y());
        point = XAxis().GetScreenMin();
        double screenStartX = point.X();
        point = XAxis().GetScreenMax();
        double maxX = System.Math.Max(screenStartX, point.X());
        point = YAxis().GetScreenMin();
        double screenStartY = point.Y();
        point = YAxis().GetScreenMax();
        double maxY = System.Math.Max(screenStartY, point.Y());
        if (XAxis().IsVertical())
        {
            return new Bounds(minY, minX, maxY - minY, maxX - minX);
        }

        return new Bounds(minX, minY, maxX - minX, maxY - minY);
    }

    protected void DrawLabel(RenderContext rc, Bounds clippingRect, Bounds rect, Range item)
    {
        double offset, x;
        int sign;
        VerticalAlign verticalAlign;
        // The item is passed as the template context, and the scaled ratio is the only positional
        // argument.
        string text = FormatHelpers.FormatTemplate(GetCulture(), LabelFormat(), item, new object[] { item.GetScaledRatio() });
        HorizontalAlign horizontalAlign = HorizontalAlign.Center;
        x = (item.GetStart() + item.GetEnd()) / 2d;
        // The sign of the scaled ratio flips both the alignment and the offset, so labels of
        // negative bars mirror those of positive ones. A zero ratio gives sign 0 and no offset.
        sign = System.Math.Sign(item.GetScaledRatio());
        offset = sign * Opacity();
        LabelPosition position = LabelPosition();
        Point2D screenPoint;
        DoublePoint dataPoint;
        switch (position)
        {
            case global::LabelPosition.Inside:
                dataPoint = new DoublePoint(x, item.GetScaledRatio());
                // Casts the negated sign to VerticalAlign, so the alignment follows the bar
                // direction.
                verticalAlign = (VerticalAlign)(-sign);
                break;
            case global::LabelPosition.Middle:
                // The rectangle corners are mapped back to data space, and the label sits halfway
                // between their y values.
                DoublePoint bottom = InverseTransform(rect.BottomLeft());
                DoublePoint top = InverseTransform(rect.TopRight());
                dataPoint = new DoublePoint(x, (bottom.GetY() + top.GetY()) / 2d);
                verticalAlign = VerticalAlign.Middle;
                break;
            case global::LabelPosition.Base:
                dataPoint = new DoublePoint(x, 0d);
                // Base and Outside negate the offset, so the label is pushed the other way from
                // Inside.
                offset = -offset;
                verticalAlign = (VerticalAlign)sign;
                break;
            case global::LabelPosition.Outside:
                dataPoint = new DoublePoint(x, item.GetScaledRatio());
                offset = -offset;
                verticalAlign = (VerticalAlign)sign;
                break;
            default:
                // Any LabelPosition value other than the four handled ones throws here.
                throw new System.ArgumentOutOfRangeException();
        }

        // Adjusts the alignments and the offset vector for the axis orientation before the screen
        // point is computed.
        Orientate(ref horizontalAlign, ref verticalAlign);
        screenPoint = ToScreenPoint(dataPoint) + Orientate(new Vector2(0d, offset));
        DrawingExtensions.DrawLabel(rc, clippingRect, screenPoint, text, CreateStyle(), ResolveFormat(), ResolveNumericValue(), GetWidth(), 0d, horizontalAlign, verticalAlign, null);
    }

    /// <summary>
    /// Refreshes the extents first, then accepts a point only inside MaxX to MinX in x and MaxY to
    /// MinY in y. With the extents from the UpdateRange example, (2, 1) passes and (5, 1) fails. An
    /// empty point list leaves the earlier extents in force.
    /// </summary>
    private bool IsInRange(DoublePoint point)
    {
        UpdateRange();
        if (point.GetX() >= MaxX())
        {
            if (point.GetX() <= MinX() && point.GetY() >= MaxY())
            {
                return point.GetY() <= MinY();
            }
        }

        return false;
    }

    private void PrepareActualItems()
    {
        // A list owned by the caller is replaced, never cleared, so the caller's data stays
        // intact. A list created here is cleared and reused.
        if (!ownsActualItems || actualItems == null)
        {
            actualItems = new System.Collections.Generic.List<Range>();
        }
        else
        {
            actualItems.Clear();
        }

        ownsActualItems = true;
    }

    /// <summary>
    /// There are three paths. With a point selector set, each source item is mapped to a Range. A
    /// source that is already a List&lt;Range&gt; is used as is without copying. Any other sequence
    /// of Range is copied, and a source of another type leaves actualItems empty.
    /// </summary>
    private void UpdateActualItems()
    {
        if (PointSelector() != null)
        {
            PrepareActualItems();
            foreach (object source in GetSourceItems())
            {
                actualItems.Add(PointSelector().Invoke(source));
            }

            return;
        }

        System.Collections.Generic.List<Range> list = GetSourceItems() as System.Collections.Generic.List<Range>;
        if (list != null)
        {
            // Taking the list without copying means later edits to the caller's list are seen when
            // drawing. Setting ownsActualItems to false keeps PrepareActualItems from clearing
            // that list.
            actualItems = list;
            ownsActualItems = false;
            return;
        }

        PrepareActualItems();
        System.Collections.Generic.IEnumerable<Range> sequence = GetSourceItems() as System.Collections.Generic.IEnumerable<Range>;
        if (sequence != null)
        {
            actualItems.AddRange(sequence);
        }
    }

    [System.Serializable]
    private sealed partial class SelectorCache
    {
        /// <summary>
        /// These static fields are null until PointSeries first uses each one, and then hold the
        /// delegate for reuse.
        /// </summary>
        public static System.Func<Range, double> MinByX;

        public static System.Func<Range, double> MinByY;

        public static System.Func<Range, double> MaxByX;

        public static System.Func<Range, double> MaxByY;

        public static System.Func<Range, int> MinIndex;

        public static System.Func<Range, double> MinValue;

        public static System.Func<Range, int> MaxIndex;

        public static System.Func<Range, double> MaxValue;

        public static System.Func<Range, DoublePoint> ToHitPoint;

        public static System.Func<Range, DoublePoint> ToPointRange;

        public static System.Func<Range, double> MinPosition;

        public static System.Func<Range, double> MaxPosition;

        /// <summary>
        /// The single instance whose methods back every cached delegate.
        /// </summary>
        public static readonly SelectorCache Instance = new SelectorCache();

        public double SelectMinByX(Range item)
        {
            return item.GetStart();
        }

        public double SelectMinByY(Range item)
        {
            return item.GetEnd();
        }

        public double SelectMaxByX(Range item)
        {
            return item.GetStart();
        }

        public double SelectMaxByY(Range item)
        {
            return item.GetEnd();
        }

        // The bars stand on zero, so zero is always inside the vertical extent.
        public int SelectMinIndex(Range item)
        {
            return 0;
        }

        public double SelectMinValue(Range item)
        {
            return item.GetRatio();
        }

        public int SelectMaxIndex(Range item)
        {
            return 0;
        }

        public double SelectMaxValue(Range item)
        {
            return item.GetRatio();
        }

        /// <summary>
        /// Returns the bottom-left corner of an item's rectangle; Close pairs it with
        /// SelectPointRange.
        /// </summary>
        public DoublePoint SelectHitPoint(Range item)
        {
            return new DoublePoint(item.GetStart(), 0d);
        }

        /// <summary>
        /// Returns the top-right corner, the same point DrawItems uses for the rectangle.
        /// </summary>
        public DoublePoint SelectPointRange(Range item)
        {
            return new DoublePoint(item.GetEnd(), item.GetRatio());
        }

        /// <summary>
        /// Both this and SelectMaxPosition return the scaled ratio, and Close takes its minimum and
        /// maximum respectively.
        /// </summary>
        public double SelectMinPosition(Range item)
        {
            return item.GetScaledRatio();
        }

        public double SelectMaxPosition(Range item)
        {
            return item.GetScaledRatio();
        }
    }
}

/// <summary>
/// Encrypts a byte range in place with a key of up to 16 bytes. The data is handled as
/// little-endian 32-bit words and mixed as one block.
/// </summary>
internal static class XxteaCipher
{
    /// <summary>
    /// Combines the neighbor words y and z, the running sum, and a key word picked by the low two
    /// bits of p combined with e. Since + binds tighter than ^, the two sums are computed first and
    /// then XORed.
    /// </summary>
    private static uint Mix(uint sum, uint y, uint z, int p, uint e, uint[] key)
    {
        return (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (key[(p & 3) ^ e] ^ z);
    }

    /// <summary>
    /// Empty data returns unchanged. The range must fit in the array and be a multiple of 4 bytes
    /// with at least 8 bytes, which means two words. The key is packed into four words, and any
    /// words past its length stay zero.
    /// </summary>
    public static void Encrypt(byte[] data, int offset, int count, byte[] key)
    {
        if (data.Length == 0 || data.Length == 0)
        {
            return;
        }

        if (offset + count > data.Length || count % 4 != 0 || count < 8)
        {
            throw new System.ArgumentException(StringTable.Lookup(1354044955));
        }

        if (key == null || key.Length > 16)
        {
            throw new System.ArgumentNullException(StringTable.Lookup(1354044942));
        }

        // The words are encrypted in a separate array and then written back over the same byte
        // range, which makes the change in place.
        uint[] words = new uint[count / 4];
        ToUInt32Array(data, offset, count, words, 0);
        uint[] keyWords = new uint[4];
        ToUInt32Array(key, 0, key.Length, keyWords, 0);
        EncryptBlock(words, keyWords);
        ToByteArray(words, 0, words.Length, data, offset);
    }

    /// <summary>
    /// Each round adds the constant to sum, and e comes from bits 2 and 3 of sum. Each word is
    /// changed using its unchanged successor y and the just-updated predecessor z, and the last
    /// word wraps around to use v[0].
    /// </summary>
    private static void EncryptBlock(uint[] v, uint[] key)
    {
        int p;
        int n = v.Length - 1;
        // A single word is left unchanged; Encrypt already demands at least two.
        if (n < 1)
        {
            return;
        }

        uint sum;
        uint z = v[n];
        sum = 0u;
        uint y;
        // More words mean fewer rounds. Two words, where n is 1, give 6 + 26 = 32 rounds, and four
        // words give 6 + 13 = 19.
        int rounds = 6 + 52 / (n + 1);
        while (0 < rounds--)
        {
            sum += 2654435769u;
            uint e = sum >> 2 & 3u;
            p = 0;
            for (; p < n; p++)
            {
                y = v[p + 1];
                v[p] += Mix(sum, y, z, p, e, key);
                z = v[p];
            }

            // After the loop, p equals n, so the last word's key choice uses n.
            y = v[0];
            v[n] += Mix(sum, y, z, p, e, key);
            z = v[n];
        }
    }

    /// <summary>
    /// Packs every four bytes into one word with the first byte lowest; bytes 01 02 03 04 become
    /// 0x04030201. It checks that the source range and target slots fit, and returns the target
    /// array.
    /// </summary>
    private static uint[] ToUInt32Array(byte[] source, int offset, int count, uint[] target, int targetOffset)
    {
        if (offset + count > source.Length)
        {
            throw new System.ArgumentException();
        }

        int wordCount = count / 4;
        if (targetOffset + wordCount > target.Length)
        {
            throw new System.ArgumentException();
        }

        for (int end = offset + count, i = offset; i < end; i += 4)
        {
            target[targetOffset + (i - offset) / 4] = source[i] | (uint)source[i + 1] << 8 | (uint)source[i + 2] << 16 | (uint)source[i + 3] << 24;
        }

        return target;
    }

    /// <summary>
    /// Does the reverse of ToUInt32Array: offset and count are in words, and each word is written
    /// as four bytes, lowest first.
    /// </summary>
    private static void ToByteArray(uint[] source, int offset, int count, byte[] target, int targetOffset)
    {
        if (offset + count > source.Length)
        {
            throw new System.ArgumentException();
        }

        int byteCount = count * 4;
        if (targetOffset + byteCount > target.Length)
        {
            throw new System.ArgumentException();
        }

        for (int end = targetOffset + byteCount, i = targetOffset; i < end; i += 4)
        {
            uint word = source[(i - targetOffset) / 4 + offset];
            target[i] = (byte)word;
            target[i + 1] = (byte)(word >> 8);
            target[i + 2] = (byte)(word >> 16);
            target[i + 3] = (byte)(word >> 24);
        }
    }
}

internal static class ConcurrentDictionaryExtensions
{
    /// <summary>
    /// The update delegate ignores the existing value, so the key ends up holding value whether or
    /// not it was present.
    /// </summary>
    public static void AddOrReplace<K, V>(this System.Collections.Concurrent.ConcurrentDictionary<K, V> dictionary, K key, V value)
    {
        dictionary.AddOrUpdate(key, value, (existingKey, existingValue) => value);
    }

    /// <summary>
    /// Returns true only when the key was present and removed; the removed value is discarded.
    /// </summary>
    public static bool RemoveKey<K, V>(this System.Collections.Concurrent.ConcurrentDictionary<K, V> dictionary, K key)
    {
        V removed;
        return dictionary.TryRemove(key, out removed);
    }
}

/// <summary>
/// The package's converter seen under the copy's member names: writing goes to Write, reading to
/// Read, and IsDefaultAllowed and IsReadable say whether it reads and writes at all.
/// </summary>
internal abstract class CustomConverter : Newtonsoft.Json.JsonConverter
{
    public abstract void Write(JsonWriter writer, object value, JsonSerializer serializer);

    public abstract object Read(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer);

    public abstract override bool CanConvert(System.Type objectType);

    /// <summary>
    /// Sealed, so subclasses supply Write and Read instead, and every Newtonsoft call goes through
    /// them.
    /// </summary>
    public sealed override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        Write(writer, value, serializer);
    }

    public sealed override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
    {
        return Read(reader, objectType, existingValue, serializer);
    }

    /// <summary>
    /// CanRead reports IsDefaultAllowed, and CanWrite reports IsReadable. Newtonsoft does not use
    /// the converter for a direction reported as false.
    /// </summary>
    public sealed override bool CanRead => IsDefaultAllowed();

    public sealed override bool CanWrite => IsReadable();

    /// <summary>
    /// Both checks default to true, so a subclass converts in both directions unless it overrides
    /// them.
    /// </summary>
    public virtual bool IsDefaultAllowed()
    {
        return true;
    }

    public virtual bool IsReadable()
    {
        return true;
    }
}
