using System;
using System.Collections.Generic;

/// <summary>
/// Base of the chart's axes. An axis maps data values to screen coordinates along one edge of the
/// plot area: the model gathers the data range from the series (Include), works out the actual
/// range with padding (ApplyBounds), the tick steps for the screen length (ApplySettings) and the
/// linear transform for the plot area (FitToBounds), then draws grid lines, ticks, labels and title.
/// </summary>
internal abstract class Element3 : FormatterBase
{
    private string key;
    private AxisPosition position;
    private AxisKind kind;
    private string title;
    private string stringFormat;
    private string actualStringFormat;
    private double axisDistance;
    private double tierShift;
    private double tickSize;
    private double intervalLength;
    private bool isPanEnabled;
    private bool isZoomEnabled;
    private Alignment majorGridlineStyle;
    private Alignment minorGridlineStyle;
    private ArgbColor majorGridlineColor;
    private ArgbColor minorGridlineColor;
    private ArgbColor ticklineColor;
    private double filterMinValue;
    private double filterMaxValue;
    private double minimum;
    private double maximum;
    private double viewMinimum;
    private double viewMaximum;
    private double minimumPadding;
    private double maximumPadding;
    private double majorStep;
    private double minorStep;
    private double actualMinimum;
    private double actualMaximum;
    private double actualMajorStep;
    private double actualMinorStep;
    private double dataMinimum;
    private double dataMaximum;
    private double scale;
    private double offset;
    private Point2D screenMin;
    private Point2D screenMax;
    private double[] extraGridlines;
    private double labelOffset;
    private double angle;
    private Alignment3 capStyle;

    protected Element3()
    {
        SetPosition(AxisPosition.Left);
        SetTickSize(4d);
        SetIntervalLength(60d);
        SetIsPanEnabled(true);
        SetIsZoomEnabled(true);
        SetMajorGridlineStyle(Alignment.None);
        SetMinorGridlineStyle(Alignment.None);
        SetMajorGridlineColor(ArgbColor.FromArgb(0x40, 0, 0, 0));
        SetMinorGridlineColor(ArgbColor.FromArgb(0x20, 0, 0, 0));
        SetTicklineColor(NamedColors.Black);
        SetFilterMinValue(double.MinValue);
        SetFilterMaxValue(double.MaxValue);
        SetMinimum(double.NaN);
        SetMaximum(double.NaN);
        SetMinimumPadding(0.01);
        SetMaximumPadding(0.01);
        SetMajorStep(double.NaN);
        SetMinorStep(double.NaN);
        viewMinimum = double.NaN;
        viewMaximum = double.NaN;
        ResetDataRange();
        actualMinimum = double.NaN;
        actualMaximum = double.NaN;
        scale = 1d;
        SetLabelOffset(4d);
        SetCapStyle(Alignment3.Miter);
    }

    public string GetKey() => key;

    public void SetKey(string value) => key = value;

    public AxisPosition GetPosition() => position;

    public void SetPosition(AxisPosition value) => position = value;

    public AxisKind GetKind() => kind;

    public void SetKind(AxisKind value) => kind = value;

    public string Title() => title;

    public void SetTitle(string value) => title = value;

    /// <summary>The number format of the labels; null uses the culture's general format.</summary>
    public string GetStringFormat() => stringFormat;

    public void SetStringFormat(string value) => stringFormat = value;

    /// <summary>The format worked out for the current ticks; it wins over GetStringFormat.</summary>
    public string GetActualStringFormat() => actualStringFormat;

    public void SetActualStringFormat(string value) => actualStringFormat = value;

    /// <summary>The gap between the plot area and the axis line.</summary>
    public double GetAxisDistance() => axisDistance;

    public void SetAxisDistance(double value) => axisDistance = value;

    /// <summary>How far this axis sits out from the plot area because other axes share its edge.</summary>
    public double GetTierShift() => tierShift;

    internal void SetTierShift(double value) => tierShift = value;

    public double GetTickSize() => tickSize;

    public void SetTickSize(double value) => tickSize = value;

    /// <summary>The smallest screen distance between two major ticks when the step is automatic.</summary>
    public double GetIntervalLength() => intervalLength;

    public void SetIntervalLength(double value) => intervalLength = value;

    public bool IsPanEnabled() => isPanEnabled;

    public void SetIsPanEnabled(bool value) => isPanEnabled = value;

    public bool IsZoomEnabled() => isZoomEnabled;

    public void SetIsZoomEnabled(bool value) => isZoomEnabled = value;

    public Alignment GetMajorGridlineStyle() => majorGridlineStyle;

    public void SetMajorGridlineStyle(Alignment value) => majorGridlineStyle = value;

    public Alignment GetMinorGridlineStyle() => minorGridlineStyle;

    public void SetMinorGridlineStyle(Alignment value) => minorGridlineStyle = value;

    public ArgbColor GetMajorGridlineColor() => majorGridlineColor;

    public void SetMajorGridlineColor(ArgbColor value) => majorGridlineColor = value;

    public ArgbColor GetMinorGridlineColor() => minorGridlineColor;

    public void SetMinorGridlineColor(ArgbColor value) => minorGridlineColor = value;

    public ArgbColor GetTicklineColor() => ticklineColor;

    public void SetTicklineColor(ArgbColor value) => ticklineColor = value;

    /// <summary>Values at or below this are not shown.</summary>
    public double GetFilterMinValue() => filterMinValue;

    public void SetFilterMinValue(double value) => filterMinValue = value;

    /// <summary>Values at or above this are not shown.</summary>
    public double GetFilterMaxValue() => filterMaxValue;

    public void SetFilterMaxValue(double value) => filterMaxValue = value;

    /// <summary>A fixed lower end of the axis; NaN takes it from the data.</summary>
    public double GetMinimum() => minimum;

    public void SetMinimum(double value) => minimum = value;

    /// <summary>A fixed upper end of the axis; NaN takes it from the data.</summary>
    public double GetMaximum() => maximum;

    public void SetMaximum(double value) => maximum = value;

    /// <summary>The share of the data range added below the data when the minimum is automatic.</summary>
    public double GetMinimumPadding() => minimumPadding;

    public void SetMinimumPadding(double value) => minimumPadding = value;

    public double GetMaximumPadding() => maximumPadding;

    public void SetMaximumPadding(double value) => maximumPadding = value;

    /// <summary>A fixed distance between major ticks; NaN picks one from the screen length.</summary>
    public double GetMajorStep() => majorStep;

    public void SetMajorStep(double value) => majorStep = value;

    public double GetMinorStep() => minorStep;

    public void SetMinorStep(double value) => minorStep = value;

    public double GetActualMinimum() => actualMinimum;

    public void SetActualMinimum(double value) => actualMinimum = value;

    public double GetActualMaximum() => actualMaximum;

    public void SetActualMaximum(double value) => actualMaximum = value;

    public double GetActualMajorStep() => actualMajorStep;

    public void SetActualMajorStep(double value) => actualMajorStep = value;

    public double GetActualMinorStep() => actualMinorStep;

    public void SetActualMinorStep(double value) => actualMinorStep = value;

    public double GetDataMinimum() => dataMinimum;

    public double GetDataMaximum() => dataMaximum;

    /// <summary>Screen units per data unit; negative for a vertical axis, whose values grow upward.</summary>
    public double GetScale() => scale;

    /// <summary>The data value that the transform maps to screen coordinate 0.</summary>
    public double GetOffset() => offset;

    public Point2D GetScreenMin() => screenMin;

    public void SetScreenMin(Point2D value) => screenMin = value;

    public Point2D GetScreenMax() => screenMax;

    /// <summary>Values at which a polar axis draws extra grid lines; null draws none.</summary>
    public double[] GetExtraGridlines() => extraGridlines;

    public void SetExtraGridlines(double[] value) => extraGridlines = value;

    /// <summary>The distance between a polar axis' ticks and its labels.</summary>
    public double GetLabelOffset() => labelOffset;

    public void SetLabelOffset(double value) => labelOffset = value;

    /// <summary>The rotation of a polar axis' labels in degrees; on an angle axis also the direction along which the magnitude labels run.</summary>
    public double GetAngle() => angle;

    public void SetAngle(double value) => angle = value;

    /// <summary>The line join of the grid lines a polar axis draws.</summary>
    public Alignment3 GetCapStyle() => capStyle;

    public void SetCapStyle(Alignment3 value) => capStyle = value;

    public void SetScreenMax(Point2D value) => screenMax = value;

    public bool IsHorizontal()
    {
        return position == AxisPosition.Top || position == AxisPosition.Bottom;
    }

    public bool IsVertical()
    {
        return position == AxisPosition.Left || position == AxisPosition.Right;
    }

    /// <summary>Whether the axis can carry a series' x or y values (a colour or polar axis cannot).</summary>
    public abstract bool SupportsNumbers();

    public virtual bool IsLogarithmic()
    {
        return false;
    }

    /// <summary>A value the axis can show: not NaN, not infinite, and between the filter values.</summary>
    public virtual bool IsValidValue(double value)
    {
        return !double.IsNaN(value) && !double.IsInfinity(value) && value > filterMinValue && value < filterMaxValue;
    }

    /// <summary>Widens the data range to hold the value; values the axis cannot show are ignored.</summary>
    public void Include(double value)
    {
        if (!IsValidValue(value))
        {
            return;
        }
        dataMinimum = double.IsNaN(dataMinimum) ? value : Math.Min(dataMinimum, value);
        dataMaximum = double.IsNaN(dataMaximum) ? value : Math.Max(dataMaximum, value);
    }

    internal void ResetDataRange()
    {
        dataMinimum = double.NaN;
        dataMaximum = double.NaN;
    }

    public void SetTransform(double newScale, double newOffset)
    {
        scale = newScale;
        offset = newOffset;
    }

    public double Transform(double value)
    {
        return (value - offset) * scale;
    }

    public double InverseTransform(double screenValue)
    {
        return screenValue / scale + offset;
    }

    /// <summary>The screen point of (x, y), this axis carrying x and the given axis y.</summary>
    public virtual Point2D ToScreen(double x, double y, Element3 yAxis)
    {
        return new Point2D(Transform(x), yAxis.Transform(y));
    }

    /// <summary>The data point under the screen point (x, y); the inverse of ToScreen.</summary>
    public virtual DoublePoint ToGeographic(double x, double y, Element3 yAxis)
    {
        return new DoublePoint(InverseTransform(x), yAxis.InverseTransform(y));
    }

    /// <summary>
    /// Works out the actual range: a zoomed view wins, then a fixed minimum or maximum, then the
    /// data range widened by the paddings. With no data the axis shows 0 to 100; an empty range is
    /// opened up around its value.
    /// </summary>
    internal virtual void ApplyBounds()
    {
        actualMaximum = !double.IsNaN(viewMaximum) ? viewMaximum : !double.IsNaN(maximum) ? maximum : PaddedDataLimit(true);
        actualMinimum = !double.IsNaN(viewMinimum) ? viewMinimum : !double.IsNaN(minimum) ? minimum : PaddedDataLimit(false);
        if (double.IsNaN(actualMinimum) && double.IsNaN(actualMaximum))
        {
            actualMinimum = 0d;
            actualMaximum = 100d;
        }
        else if (double.IsNaN(actualMinimum))
        {
            actualMinimum = actualMaximum - 100d;
        }
        else if (double.IsNaN(actualMaximum))
        {
            actualMaximum = actualMinimum + 100d;
        }
        if (actualMaximum <= actualMinimum)
        {
            bool maximumFixed = !double.IsNaN(viewMaximum) || !double.IsNaN(maximum);
            if (maximumFixed)
            {
                actualMinimum = actualMaximum - 1d;
            }
            else
            {
                actualMaximum = actualMinimum + 1d;
            }
        }
    }

    private double PaddedDataLimit(bool upper)
    {
        double low = dataMinimum;
        double high = dataMaximum;
        if (double.IsNaN(low) || double.IsNaN(high))
        {
            return double.NaN;
        }
        double range = high - low;
        if (range < double.Epsilon)
        {
            // One value: the axis spans half of its size (or half a unit at zero) on each side.
            double half = high != 0d ? Math.Abs(high) * 0.5 : 0.5;
            low -= half;
            high += half;
            range = high - low;
        }
        return upper ? high + maximumPadding * range : low - minimumPadding * range;
    }

    /// <summary>
    /// Works out the tick steps for the plot area: a fixed step is kept, otherwise the major step is
    /// the smallest of 1, 2 or 5 times a power of ten that keeps ticks IntervalLength apart, and the
    /// minor step is a quarter of a major step of 2 and a fifth of the others.
    /// </summary>
    internal virtual void ApplySettings(Bounds plotArea)
    {
        double length = IsVertical() ? plotArea.Height() : plotArea.Width();
        double range = Math.Abs(actualMaximum - actualMinimum);
        actualMajorStep = !double.IsNaN(majorStep) ? majorStep : NiceStep(range, length / intervalLength);
        actualMinorStep = !double.IsNaN(minorStep) ? minorStep : MinorStepOf(actualMajorStep);
        actualStringFormat = stringFormat;
    }

    private static double NiceStep(double range, double maxIntervals)
    {
        if (!(range > 0d))
        {
            return 1d;
        }
        if (!(maxIntervals >= 1d))
        {
            maxIntervals = 1d;
        }
        double smallest = range / maxIntervals;
        double magnitude = Math.Pow(10d, Math.Floor(Math.Log10(smallest)));
        foreach (double factor in new[] { 1d, 2d, 5d })
        {
            if (factor * magnitude >= smallest * (1d - 1e-9))
            {
                return factor * magnitude;
            }
        }
        return 10d * magnitude;
    }

    private static double MinorStepOf(double step)
    {
        double magnitude = Math.Pow(10d, Math.Floor(Math.Log10(step)));
        int leading = (int)Math.Round(step / magnitude);
        return leading == 2 ? step / 4d : step / 5d;
    }

    /// <summary>
    /// Maps the actual range onto the plot area's edge: a horizontal axis runs left to right, a
    /// vertical one bottom to top.
    /// </summary>
    internal virtual void FitToBounds(Bounds bounds)
    {
        // Bounds counts y upward, so its Bottom is the top edge on screen and its Top the bottom.
        double screenTop = bounds.Bottom();
        double screenBottom = bounds.Top();
        SetScreenMin(new Point2D(bounds.Left(), screenBottom));
        SetScreenMax(new Point2D(bounds.Right(), screenTop));
        double start = IsVertical() ? screenBottom : bounds.Left();
        double end = IsVertical() ? screenTop : bounds.Right();
        double newScale = (end - start) / (actualMaximum - actualMinimum);
        SetTransform(newScale, actualMinimum - start / newScale);
    }

    /// <summary>Lets an axis take what it needs from the series, such as category names.</summary>
    internal virtual void Build(ImageCodecBase[] series)
    {
    }

    /// <summary>Clears what the series accumulate on the axis during one render.</summary>
    protected internal virtual void Prepare()
    {
    }

    /// <summary>
    /// The label positions, the major tick positions and the minor tick positions within the
    /// actual range.
    /// </summary>
    public virtual void GetTickValues(out IList<double> majorLabelValues, out IList<double> majorTickValues, out IList<double> minorTickValues)
    {
        minorTickValues = CreateTickValues(actualMinimum, actualMaximum, actualMinorStep, 1000);
        majorTickValues = CreateTickValues(actualMinimum, actualMaximum, actualMajorStep, 1000);
        majorLabelValues = majorTickValues;
    }

    /// <summary>
    /// The multiples of the step from one end to the other, at most maxCount of them, rounded to
    /// the step's precision so that 0.1 steps give 0.3 and not 0.30000000000000004.
    /// </summary>
    protected static IList<double> CreateTickValues(double from, double to, double step, int maxCount)
    {
        List<double> values = new List<double>();
        if (!(step > 0d) || double.IsNaN(from) || double.IsNaN(to))
        {
            return values;
        }
        if (from > to)
        {
            double swap = from;
            from = to;
            to = swap;
        }
        double epsilon = step * 1e-3;
        int digits = Math.Max(0, Math.Min(15, 1 - (int)Math.Floor(Math.Log10(step))));
        double first = Math.Ceiling((from - epsilon) / step);
        for (double index = first; values.Count < maxCount; index++)
        {
            double value = Math.Round(index * step, digits);
            if (value > to + epsilon)
            {
                break;
            }
            values.Add(value);
        }
        return values;
    }

    /// <summary>The value as it appears in labels.</summary>
    public string Format(double value)
    {
        return FormatDouble(value);
    }

    /// <summary>The value as a tracker or label argument; a category or date axis gives its own type.</summary>
    public virtual object FormatValue(double value)
    {
        return value;
    }

    protected virtual string FormatDouble(double value)
    {
        return value.ToString(GetActualStringFormat() ?? GetStringFormat(), GetCulture());
    }

    /// <summary>The unit shown after the title; none by default.</summary>
    protected virtual string GetUnitLabel()
    {
        return null;
    }

    /// <summary>The title as drawn: with the unit after it when there is one.</summary>
    public string GetTitleText()
    {
        string unit = GetUnitLabel();
        if (unit == null)
        {
            return Title();
        }
        return Title() == null ? unit : Title() + " " + unit;
    }

    /// <summary>Pans the axis by the screen distance between two points.</summary>
    public void Move(Point2D previous, Point2D current)
    {
        if (!IsPanEnabled())
        {
            return;
        }
        double delta = IsVertical() ? current.Y() - previous.Y() : current.X() - previous.X();
        double shift = delta / scale;
        viewMinimum = actualMinimum - shift;
        viewMaximum = actualMaximum - shift;
    }

    /// <summary>Zooms by the factor around the value; a factor above 1 zooms in.</summary>
    public void ScaleAt(double factor, double center)
    {
        if (!IsZoomEnabled() || !(factor > 0d))
        {
            return;
        }
        viewMinimum = center + (actualMinimum - center) / factor;
        viewMaximum = center + (actualMaximum - center) / factor;
    }

    /// <summary>Shows the range between two values.</summary>
    public void Zoom(double from, double to)
    {
        if (!IsZoomEnabled())
        {
            return;
        }
        viewMinimum = Math.Min(from, to);
        viewMaximum = Math.Max(from, to);
    }

    /// <summary>Drops the zoom and pan, back to the range set or taken from the data.</summary>
    public void Reset()
    {
        viewMinimum = double.NaN;
        viewMaximum = double.NaN;
    }

    /// <summary>
    /// The space the axis needs outside the plot area: ticks, the widest (or tallest) label and the
    /// title, across the axis.
    /// </summary>
    internal virtual double Measure(RenderContext context)
    {
        if (!IsHorizontal() && !IsVertical())
        {
            return 0d;
        }
        GetTickValues(out IList<double> labels, out IList<double> _, out IList<double> _);
        double extent = 0d;
        foreach (double value in labels)
        {
            LabelStyle size = context.MeasureText(Format(value), ResolveFormat(), ResolveNumericValue(), GetWidth());
            extent = Math.Max(extent, IsVertical() ? size.Width() : size.Height());
        }
        double total = GetAxisDistance() + GetTickSize() + LabelGap + extent;
        if (!string.IsNullOrEmpty(GetTitleText()))
        {
            total += LabelGap + context.MeasureText(GetTitleText(), ResolveFormat(), ResolveNumericValue(), GetWidth()).Height();
        }
        return total;
    }

    private const double LabelGap = 4d;

    /// <summary>
    /// Pass 0 draws the grid lines across the plot area, pass 1 the ticks, labels and title on the
    /// axis' edge. An axis without an edge draws nothing here.
    /// </summary>
    public virtual void Render(RenderContext context, int pass)
    {
        if (!IsHorizontal() && !IsVertical())
        {
            return;
        }
        Bounds area = GetHost().GetPlotArea();
        GetTickValues(out IList<double> labels, out IList<double> majorTicks, out IList<double> minorTicks);
        if (pass == 0)
        {
            DrawGridlines(context, area, minorTicks, GetMinorGridlineStyle(), GetMinorGridlineColor());
            DrawGridlines(context, area, majorTicks, GetMajorGridlineStyle(), GetMajorGridlineColor());
            return;
        }
        // The axis line runs along the edge, pushed out by the tier shift and the axis distance.
        double shift = GetTierShift() + GetAxisDistance();
        double edge;
        double outward;
        switch (GetPosition())
        {
            case AxisPosition.Left:
                edge = area.Left() - shift;
                outward = -1d;
                break;
            case AxisPosition.Right:
                edge = area.Right() + shift;
                outward = 1d;
                break;
            case AxisPosition.Top:
                edge = area.Bottom() - shift;
                outward = -1d;
                break;
            default:
                edge = area.Top() + shift;
                outward = 1d;
                break;
        }
        List<Point2D> ticks = new List<Point2D>();
        AddTicks(ticks, minorTicks, edge, outward * GetTickSize() / 2d);
        AddTicks(ticks, majorTicks, edge, outward * GetTickSize());
        context.DrawSegments(ticks, GetTicklineColor(), 1d, null, Alignment3.Miter, true);

        string font = ResolveFormat();
        double fontSize = ResolveNumericValue();
        double fontWeight = GetWidth();
        ArgbColor color = CreateStyle();
        double labelDistance = GetTickSize() + LabelGap;
        double extent = 0d;
        foreach (double value in labels)
        {
            if (!IsInRange(value))
            {
                continue;
            }
            string text = Format(value);
            LabelStyle size = context.MeasureText(text, font, fontSize, fontWeight);
            extent = Math.Max(extent, IsVertical() ? size.Width() : size.Height());
            double along = Transform(value);
            double across = edge + outward * labelDistance;
            if (IsVertical())
            {
                context.DrawLabel(new Point2D(across, along), text, color, font, fontSize, fontWeight, 0d, outward < 0 ? HorizontalAlign.Right : HorizontalAlign.Left, VerticalAlign.Middle, null);
            }
            else
            {
                context.DrawLabel(new Point2D(along, across), text, color, font, fontSize, fontWeight, 0d, HorizontalAlign.Center, outward < 0 ? VerticalAlign.Bottom : VerticalAlign.Top, null);
            }
        }

        string titleText = GetTitleText();
        if (!string.IsNullOrEmpty(titleText))
        {
            double across = edge + outward * (labelDistance + extent + LabelGap);
            if (IsVertical())
            {
                // The title of a vertical axis reads bottom to top on the left and top to bottom
                // on the right; either way its bottom side faces away from the plot area.
                double middle = (GetScreenMin().Y() + GetScreenMax().Y()) / 2d;
                context.DrawLabel(new Point2D(across, middle), titleText, color, font, fontSize, fontWeight, outward < 0 ? -90d : 90d, HorizontalAlign.Center, VerticalAlign.Bottom, null);
            }
            else
            {
                double middle = (GetScreenMin().X() + GetScreenMax().X()) / 2d;
                context.DrawLabel(new Point2D(middle, across), titleText, color, font, fontSize, fontWeight, 0d, HorizontalAlign.Center, outward < 0 ? VerticalAlign.Bottom : VerticalAlign.Top, null);
            }
        }
    }

    private bool IsInRange(double value)
    {
        double epsilon = Math.Abs(actualMaximum - actualMinimum) * 1e-9;
        return value >= Math.Min(actualMinimum, actualMaximum) - epsilon && value <= Math.Max(actualMinimum, actualMaximum) + epsilon;
    }

    private void AddTicks(List<Point2D> segments, IList<double> values, double edge, double length)
    {
        foreach (double value in values)
        {
            if (!IsInRange(value))
            {
                continue;
            }
            double along = Transform(value);
            if (IsVertical())
            {
                segments.Add(new Point2D(edge, along));
                segments.Add(new Point2D(edge + length, along));
            }
            else
            {
                segments.Add(new Point2D(along, edge));
                segments.Add(new Point2D(along, edge + length));
            }
        }
    }

    private void DrawGridlines(RenderContext context, Bounds area, IList<double> values, Alignment style, ArgbColor color)
    {
        if (style == Alignment.None)
        {
            return;
        }
        List<Point2D> segments = new List<Point2D>();
        foreach (double value in values)
        {
            if (!IsInRange(value))
            {
                continue;
            }
            double along = Transform(value);
            if (IsVertical())
            {
                segments.Add(new Point2D(area.Left(), along));
                segments.Add(new Point2D(area.Right(), along));
            }
            else
            {
                segments.Add(new Point2D(along, area.Bottom()));
                segments.Add(new Point2D(along, area.Top()));
            }
        }
        context.DrawSegments(segments, color, 1d, DashPatterns.GetDashArray(style), Alignment3.Miter, true);
    }
}
