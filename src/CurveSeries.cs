/*
 * Builds the points of a straight reference line in one of three modes: horizontal at the stored
 * upper value, vertical at the stored lower value, or y = slope·x + offset. CreatePoints picks
 * either a function of x (horizontal and linear) or a function of y (vertical). When both
 * GetStart() and GetEnd() are Axis instances it emits only the two ends of the range; otherwise it
 * emits 101 evenly spaced samples. Each DoublePoint then passes through CreateBoundsFromRect. The
 * setters only store parameters that are read when points are created.
 */
using System.Linq;

internal sealed class CurveSeries : ChartSeries3
{
    /// <summary>
    /// Intercept of the linear mode, the y value at x = 0.
    /// </summary>
    private double offset;

    private double slope;

    private LineMode mode;

    /// <summary>
    /// Used only in vertical mode, as the constant x of the line.
    /// </summary>
    private double lower;

    /// <summary>
    /// Used only in horizontal mode, as the constant y of the line.
    /// </summary>
    private double upper;

    public CurveSeries()
    {
        // Any mode other than Horizontal or Vertical takes the linear function.
        SetMode(LineMode.LinearEquation);
    }

    public double GetOffset()
    {
        return offset;
    }

    public void SetOffset(double what)
    {
        offset = what;
    }

    public double GetSlope()
    {
        return slope;
    }

    public void SetSlope(double what)
    {
        slope = what;
    }

    public LineMode GetMode2()
    {
        return mode;
    }

    public void SetMode(LineMode what)
    {
        mode = what;
    }

    public double GetLower()
    {
        return lower;
    }

    public void SetLower(double what)
    {
        lower = what;
    }

    public double GetUpper()
    {
        return upper;
    }

    public void SetUpper(double what)
    {
        upper = what;
    }

    protected override System.Collections.Generic.IList<Point2D> CreatePoints()
    {
        // Labels start hidden and are shown again only for horizontal or vertical lines in the
        // two-point case.
        ShowLabels(false);
        // Exactly one of func (y from x) and func2 (x from y) ends up set, and the branches below
        // test which one to decide the swept coordinate.
        System.Func<double, double> func = null;
        System.Collections.Generic.List<DoublePoint> list = new System.Collections.Generic.List<DoublePoint>();
        System.Func<double, double> func2 = null;
        int num = 0;
        int num2 = 0;
        LineMode lineMode = GetMode2();
        if (lineMode == LineMode.Horizontal)
        {
            func = HorizontalValue;
        }
        else if (lineMode == LineMode.Vertical)
        {
            func2 = VerticalValue;
        }
        else
        {
            func = LinearValue;
        }
        // Two-point case: x runs from LowerBound() to DomainStart(), or, for a vertical line, y
        // runs from UpperBound() to DomainEnd().
        if (GetStart() is Axis && GetEnd() is Axis)
        {
            if (func != null)
            {
                list.Add(new DoublePoint(LowerBound(), func(LowerBound())));
                list.Add(new DoublePoint(DomainStart(), func(DomainStart())));
            }
            else
            {
                list.Add(new DoublePoint(func2(UpperBound()), UpperBound()));
                list.Add(new DoublePoint(func2(DomainEnd()), DomainEnd()));
            }
            if (GetMode2() == LineMode.Horizontal || GetMode2() == LineMode.Vertical)
            {
                ShowLabels(true);
            }
        }
        else
        {
            if (func != null)
            {
                // Indices 0 through 100 give 101 points with step = span / 100; for example,
                // LowerBound() 0 and DomainStart() 10 give x = 0, 0.1, …, 10.
                int num3 = 100;
                double num4 = (DomainStart() - LowerBound()) / num3;
                num = 0;
                while (num <= num3)
                {
                    double num5 = LowerBound() + num * num4;
                    list.Add(new DoublePoint(num5, func(num5)));
                    num++;
                }
            }
            else
            {
                int num6 = 100;
                double num7 = (DomainEnd() - UpperBound()) / num6;
                num2 = 0;
                while (num2 <= num6)
                {
                    double num8 = UpperBound() + num2 * num7;
                    list.Add(new DoublePoint(func2(num8), num8));
                    num2++;
                }
            }
        }
        return list.Select(CreateBoundsFromRect).ToArray();
    }

    private double HorizontalValue(double what)
    {
        return GetUpper();
    }

    private double VerticalValue(double what)
    {
        return GetLower();
    }

    private double LinearValue(double what)
    {
        double result = GetSlope() * what + GetOffset();
        return result;
    }
}
