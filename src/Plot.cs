/*
 * Polar axis that converts between data values and screen points around a center set by
 * FitToBounds. The partner axis must be an ArcMetrics, or both conversions throw. This axis's
 * scale and offset govern the radius, and the angle axis's scale and offset govern degrees.
 */
using System;

internal class Plot : Axis
{
    private Point2D _center;

    public Plot()
    {
        SetPosition(AxisPosition.None);
        SetIsPanEnabled(false);
        SetIsZoomEnabled(false);
        SetMajorGridlineStyle(Alignment.Solid);
        SetMinorGridlineStyle(Alignment.Solid);
    }

    internal Point2D Center()
    {
        return _center;
    }

    internal void Center(Point2D value)
    {
        _center = value;
    }

    public override DoublePoint ToGeographic(double x, double y, Element3 element)
    {
        ArcMetrics angleAxis = element as ArcMetrics;
        if (angleAxis == null)
        {
            throw new InvalidOperationException(StringTable.Lookup(1354101558));
        }

        x -= Center().x;
        y -= Center().y;
        // Screen y grows downward, so it is negated before Atan2. The resulting theta is in
        // radians, in (-π, π], and is turned back into degrees as ToScreen takes them.
        y *= -1d;
        double theta = Math.Atan2(y, x);
        // Reverses ToScreen. The pixel distance from the center becomes a data radius after
        // dividing by the scale and adding the offset.
        x = Math.Sqrt(x * x + y * y) / GetScale() + GetOffset();
        y = theta * 180d / Math.PI / angleAxis.GetScale() + angleAxis.GetOffset();
        return new DoublePoint(x, y);
    }

    public override bool SupportsNumbers()
    {
        return false;
    }

    public override void Render(RenderContext context, int pass)
    {
        AngularPlotter plotter = new AngularPlotter(context, GetHost());
        plotter.Render(this, pass);
    }

    public override Point2D ToScreen(double x, double y, Element3 element)
    {
        ArcMetrics angleAxis = element as ArcMetrics;
        if (angleAxis == null)
        {
            throw new InvalidOperationException(StringTable.Lookup(1354101558));
        }

        // With an offset of 0, a scale of 2 and x = 10, the radius is 20 pixels. An angle of 90
        // degrees then places the point 20 pixels above the center, because screen y is
        // subtracted.
        double radius = (x - GetOffset()) * GetScale();
        double angle = (y - angleAxis.GetOffset()) * angleAxis.GetScale();
        return new Point2D(
            Center().x + radius * Math.Cos(angle / 180d * Math.PI),
            Center().y - radius * Math.Sin(angle / 180d * Math.PI));
    }

    internal override void FitToBounds(Bounds bounds)
    {
        double left = bounds.Left();
        double right = bounds.Right();
        double top = bounds.Top();
        double bottom = bounds.Bottom();

        SetScreenMin(new Point2D(left, bottom));
        SetScreenMax(new Point2D(right, top));
        Center(new Point2D((left + right) / 2d, (top + bottom) / 2d));

        // The smaller side keeps the circle inside the bounds. For bounds of 200 by 100 and an
        // actual range of 0 to 10, size is 100 and the factor is 0.5*100/10 = 5, so the full range
        // spans 50 pixels.
        double size = Math.Min(Math.Abs(right - left), Math.Abs(bottom - top));
        SetTransform(0.5 * size / (GetActualMaximum() - GetActualMinimum()), GetActualMinimum());
    }
}
