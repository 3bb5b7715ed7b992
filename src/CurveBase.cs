using System.Collections.Generic;

/// <summary>
/// A spline that turns a few points into a smooth curve through them, in data or screen space.
/// </summary>
internal interface CurveBase
{
    List<DoublePoint> BuildCurve(List<DoublePoint> points, bool closed, double tolerance);

    List<Point2D> BuildCurve(IList<Point2D> points, bool closed, double tolerance);
}
