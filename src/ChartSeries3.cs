/*
 * Draws a polyline series produced by the subclass and places a title label at a chosen fraction
 * of the way along it. On each Render, UpdateBounds recomputes the data range from the two axes or
 * the plot area, and CreatePoints builds the points, which are kept in _currvalue. Render then
 * clips to a rectangle and draws the simplified polyline, collecting the drawn points. From those
 * drawn points it finds the label position and angle with GetCurrentValue. ResolveItemCore
 * hit-tests against the points stored by the last Render, so it finds nothing before the first
 * Render.
 */
using System;
using System.Collections.Generic;
using System.Linq;

abstract class ChartSeries3 : SettingsBase
{
    /// <summary>
    /// Holds the points from the most recent Render and is null until then. Only ResolveItemCore
    /// reads it.
    /// </summary>
    IList<Point2D> _currvalue = null;

    ArgbColor _FillBrush;
    Alignment3 _LineStyle;
    Alignment _SmoothingMode;
    double _StartOffset;
    double _EndOffset;
    double _MinimumX;
    double _MaximumX;
    double _Tension;
    double _Radius;
    double _Scale;
    Orientation2 _Orientation;
    double _Angle;
    bool _IsClosed;
    bool _IsSmooth;
    bool _IsMirrored;
    bool _ShowLabels;
    double _LowerBound;
    double _UpperBound;
    double _DomainStart;
    double _DomainEnd;

    protected abstract IList<Point2D> CreatePoints();

    protected ChartSeries3()
        : base()
    {
        // The extreme values make the clamps in UpdateBounds neutral. For example,
        // Math.Max(double.MinValue, a) is a, so the axes' actual range passes through unchanged
        // unless these are set.
        MinimumX(double.MinValue);
        StartOffset(double.MaxValue);
        MaximumX(double.MinValue);
        EndOffset(double.MaxValue);

        FillBrush(NamedColors.Blue);
        Tension(1.0);
        SmoothingMode(Alignment.Solid);
        LineStyle(Alignment3.Default);
        IsSmooth(true);
        IsMirrored(true);
        ShowLabels(false);
        // With the default Angle of 1.0, the label sits at the end of the path, shifted back by
        // Radius (see the offset logic in Render).
        Angle(1.0);
        Orientation(Orientation2.FollowPath);
        Radius(12.0);
        IsClosed(true);

        SetOwner(HorizontalAlign.Left);
        SetSource(VerticalAlign.Auto);
    }



    public ArgbColor FillBrush()
    {
        return _FillBrush;
    }
    public void FillBrush(ArgbColor newValue)
    {
        _FillBrush = newValue;
    }


    public Alignment3 LineStyle()
    {
        return _LineStyle;
    }
    public void LineStyle(Alignment3 newValue)
    {
        _LineStyle = newValue;
    }


    public Alignment SmoothingMode()
    {
        return _SmoothingMode;
    }
    public void SmoothingMode(Alignment newValue)
    {
        _SmoothingMode = newValue;
    }


    public double StartOffset()
    {
        return _StartOffset;
    }
    public void StartOffset(double newValue)
    {
        _StartOffset = newValue;
    }


    public double EndOffset()
    {
        return _EndOffset;
    }
    public void EndOffset(double newValue)
    {
        _EndOffset = newValue;
    }


    public double MinimumX()
    {
        return _MinimumX;
    }
    public void MinimumX(double newValue)
    {
        _MinimumX = newValue;
    }


    public double MaximumX()
    {
        return _MaximumX;
    }
    public void MaximumX(double newValue)
    {
        _MaximumX = newValue;
    }


    public double Tension()
    {
        return _Tension;
    }
    public void Tension(double newValue)
    {
        _Tension = newValue;
    }


    public double Radius()
    {
        return _Radius;
    }
    public void Radius(double newValue)
    {
        _Radius = newValue;
    }


    public double Scale()
    {
        return _Scale;
    }
    public void Scale(double newValue)
    {
        _Scale = newValue;
    }


    public Orientation2 Orientation()
    {
        return _Orientation;
    }
    public void Orientation(Orientation2 newValue)
    {
        _Orientation = newValue;
    }


    public double Angle()
    {
        return _Angle;
    }
    public void Angle(double newValue)
    {
        _Angle = newValue;
    }


    public bool IsClosed()
    {
        return _IsClosed;
    }
    public void IsClosed(bool newValue)
    {
        _IsClosed = newValue;
    }


    public bool IsSmooth()
    {
        return _IsSmooth;
    }
    public void IsSmooth(bool newValue)
    {
        _IsSmooth = newValue;
    }


    public bool IsMirrored()
    {
        return _IsMirrored;
    }
    public void IsMirrored(bool newValue)
    {
        _IsMirrored = newValue;
    }


    protected bool ShowLabels()
    {
        return _ShowLabels;
    }
    protected void ShowLabels(bool newValue)
    {
        _ShowLabels = newValue;
    }


    protected double LowerBound()
    {
        return _LowerBound;
    }
    protected void LowerBound(double value)
    {
        _LowerBound = value;
    }


    protected double UpperBound()
    {
        return _UpperBound;
    }
    protected void UpperBound(double value)
    {
        _UpperBound = value;
    }


    protected double DomainStart()
    {
        return _DomainStart;
    }
    protected void DomainStart(double value)
    {
        _DomainStart = value;
    }


    protected double DomainEnd()
    {
        return _DomainEnd;
    }
    protected void DomainEnd(double value)
    {
        _DomainEnd = value;
    }



    public override void Render(RenderContext container)
    {
        double angle;
        base.Render(container);
        // UpdateBounds runs before CreatePoints so the bound values are current when the subclass
        // builds its points.
        UpdateBounds();
        _currvalue = CreatePoints();

        double left;
        // IsSmooth picks the horizontal clip edges: the plot area when false, or the start axis
        // screen range when true. IsMirrored does the same for the vertical edges with the end
        // axis.
        if (!IsSmooth())
        {
            left = GetHost().GetPlotArea().Left();
        }
        else
        {
            left = GetStart().GetScreenMin().X();
        }

        double bottom;
        if (!IsMirrored())
        {
            bottom = GetHost().GetPlotArea().Bottom();
        }
        else
        {
            bottom = GetEnd().GetScreenMin().Y();
        }

        double right;
        if (!IsSmooth())
        {
            right = GetHost().GetPlotArea().Right();
        }
        else
        {
            right = GetStart().GetScreenMax().X();
        }

        double top;
        if (!IsMirrored())
        {
            top = GetHost().GetPlotArea().Top();
        }
        else
        {
            top = GetEnd().GetScreenMax().Y();
        }

        Bounds rect = Bounds.FromCorners(left, bottom, right, top);

        List<Point2D> listr = new List<Point2D>();

        double[] spacing = DashPatterns.GetDashArray(SmoothingMode());
        // The line is drawn only with positive Tension and a SmoothingMode other than None.
        // Otherwise listr stays empty, GetCurrentValue returns false, and no label is drawn
        // either.
        if (Tension() > 0.0 && SmoothingMode() != Alignment.None)
        {
            DrawingExtensions.DrawSimplifiedPolyline(
                container,
                rect,
                _currvalue,
                16.0,
                ResolveOrDefault(FillBrush(), -1),
                Tension(),
                spacing,
                LineStyle(),
                ShowLabels(),
                null,
                new Action<IList<Point2D>>(listr.AddRange));
        }

        // The offset moves the label along the path. It is zero when the owner is Center, positive
        // when Angle is below 0.5, and negative otherwise. For example, Radius 12 with Angle 1.0
        // gives -12, which places the label 12 units before the path end.
        double offset = Radius();
        if (GetOwner() == HorizontalAlign.Center)
        {
            offset = 0.0;
        }
        else
        {
            offset *= Angle() < 0.5 ? 1 : -1;
        }

        Point2D position;
        // The position is measured along the drawn points in listr, not along _currvalue.
        if (GetCurrentValue(listr, Angle(), offset, out position, out angle))
        {
            // Folds the segment angle into the range -90 to 90 so text never renders upside down.
            // For example, 135 becomes -45 and -120 becomes 60.
            if (angle < -90.0)
            {
                angle += 180.0;
            }
            if (angle > 90.0)
            {
                angle -= 180.0;
            }

            // Horizontal and Vertical override the path angle. Any other orientation keeps the
            // folded segment angle.
            switch (Orientation())
            {
                case Orientation2.Horizontal:
                    angle = 0.0;
                    break;
                case Orientation2.Vertical:
                    angle = -90.0;
                    break;
            }

            double radians = angle / 180.0 * Math.PI;
            // Shifts the position by Scale along the label angle: backwards for Left, not at all
            // for Center, and forwards otherwise. Scale is never set in the constructor, so it
            // starts at 0 and gives no shift until assigned.
            int direction = 1;
            if (GetOwner() == HorizontalAlign.Left)
            {
                direction = -1;
            }
            if (GetOwner() == HorizontalAlign.Center)
            {
                direction = 0;
            }

            position = position + new Vector2(direction * Scale() * Math.Cos(radians), direction * Scale() * Math.Sin(radians));

            if (!string.IsNullOrEmpty(GetTitle()))
            {
                Point2D labelPosition = ResolveWith(() => position);
                // When the mode is valid, the rotation comes from GetWeight instead of the path.
                // Only the drawn angle changes; the already computed position is unaffected.
                if (GetMode().IsValid())
                {
                    angle = GetWeight();
                }

                // With IsClosed set, the label is drawn only if the shifted position falls inside
                // the clip rectangle. Without it, the label is drawn directly on the container
                // with no inside check.
                if (IsClosed())
                {
                    SegmentFilter filter = new SegmentFilter(rect);
                    if (filter.IsInside(position))
                    {
                        DrawingExtensions.DrawLabel(container, rect, labelPosition, GetTitle(), CreateStyle(), ResolveFormat(), ResolveNumericValue(), GetWidth(), angle, GetOwner(), GetSource(), default(LabelStyle?));
                        return;
                    }
                }
                else
                {
                    container.DrawLabel(labelPosition, GetTitle(), CreateStyle(), ResolveFormat(), ResolveNumericValue(), GetWidth(), angle, GetOwner(), GetSource(), default(LabelStyle?));
                }
            }
        }
    }



    protected override FormatMatch ResolveItemCore(HitTestArgs args)
    {
        if (_currvalue == null)
        {
            return null;
        }
        Point2D nearest = Geometry.NearestPointOnPolyline(args.Item(), _currvalue);
        // The match needs a distance strictly less than args.Weight(), measured to the nearest
        // point on the stored polyline.
        if ((args.Item() - nearest).Magnitude() < args.Weight())
        {
            return new FormatMatch(this, nearest, null, 0.0);
        }
        return null;
    }



    protected virtual void UpdateBounds()
    {
        // Intersects the configured limits with each axis's actual range: the larger of the two
        // minimums and the smaller of the two maximums.
        LowerBound(Math.Max(MinimumX(), GetStart().GetActualMinimum()));
        DomainStart(Math.Min(StartOffset(), GetStart().GetActualMaximum()));
        UpperBound(Math.Max(MaximumX(), GetEnd().GetActualMinimum()));
        DomainEnd(Math.Min(EndOffset(), GetEnd().GetActualMaximum()));

        if (!IsSmooth())
        {
            // Without IsSmooth, the horizontal range becomes whatever the plot edges map back to.
            // Max and Min keep the order correct even when the axis is reversed and Left maps to
            // the larger value.
            double right = GetStart().InverseTransform(GetHost().GetPlotArea().Right());
            double left = GetStart().InverseTransform(GetHost().GetPlotArea().Left());
            DomainStart(Math.Max(left, right));
            LowerBound(Math.Min(left, right));
        }
        if (!IsMirrored())
        {
            double top = GetEnd().InverseTransform(GetHost().GetPlotArea().Top());
            double bottom = GetEnd().InverseTransform(GetHost().GetPlotArea().Bottom());
            DomainEnd(Math.Max(bottom, top));
            UpperBound(Math.Min(bottom, top));
        }
    }



    /// <summary>
    /// Walks the path twice. The first pass finds its total length. The second finds the segment
    /// containing length * value + flip and interpolates within it. It returns false with point at
    /// the first vertex when the list has fewer than two points or the target falls outside the
    /// path.
    /// </summary>
    private static bool GetCurrentValue(IList<Point2D> listlatlon, double value, double flip, out Point2D point, out double angle)
    {
        if (listlatlon == null || listlatlon.Count == 0)
        {
            point = default(Point2D);
            angle = 0.0;
            return false;
        }


        // total length
        double length = 0.0;
        // For example, points (0,0), (3,4), (3,10) have segment lengths 5 and 6, so the total
        // length is 11.
        for (int n = 1; n < listlatlon.Count; n++)
        {
            double len = length;

            Vector2 diff = listlatlon[n] - listlatlon[n - 1];

            double newlength = len + diff.Magnitude();
            length = newlength;
        }

        // position along the path
        double posn = length * value + flip;

        // calc position
        length = 0.0;
        double lentot = 0.0;
        const double tolerance = 0.00000001;
        for (int n = 1; n < listlatlon.Count; n++)
        {
            double dy;
            double fraction;
            double dx;

            Vector2 latlonDiff = listlatlon[n] - listlatlon[n - 1];
            double latlonDiffAbs = latlonDiff.Magnitude();

            // Continuing that example with value 0.5 and flip 0: posn is 5.5, which lands in the
            // second segment. The fraction is 0.5/6, giving the point (3, 4.5) and angle atan2(6,
            // 0) = 90. The tolerance lets a target exactly on a segment end still match.
            if (posn >= lentot - tolerance && posn <= lentot + latlonDiffAbs + tolerance)
            {
                fraction = (posn - lentot) / latlonDiffAbs;

                double plat = (listlatlon[n].X() * fraction)
                    + (listlatlon[n - 1].X() * (1.0 - fraction));
                double plon = (listlatlon[n].Y() * fraction)
                    + (listlatlon[n - 1].Y() * (1.0 - fraction));
                point = new Point2D(plat, plon);

                dx = listlatlon[n].X() - listlatlon[n - 1].X();
                dy = listlatlon[n].Y() - listlatlon[n - 1].Y();
                angle = (System.Math.Atan2(dy, dx) / Math.PI) * 180.0;

                return true;
            }

            // add to lentot
            lentot += latlonDiffAbs;

        }

        // didnt find a value
        point = listlatlon[0];
        // A position beyond either end, such as a negative posn from a large offset on a short
        // path, lands here and suppresses the label in Render.
        angle = 0.0;
        return false;

    }
}
