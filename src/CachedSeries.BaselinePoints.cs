/*
 * Yields a horizontal baseline at the scale value, running from the first point's X to the last
 * point's X. Nothing is yielded when the scale is NaN or there are no points, and a single point
 * yields two equal points.
 */
using System.Collections.Generic;

internal partial class CachedSeries : ChartSeries2
{
    private IEnumerable<DoublePoint> GetBaselinePoints()
    {
        List<DoublePoint> points = GetActualPoints();
        if (!double.IsNaN(GetScale()) && points.Count > 0)
        {
            double firstX = points[0].GetX();
            double lastX = points[points.Count - 1].GetX();
            yield return new DoublePoint(firstX, GetScale());
            yield return new DoublePoint(lastX, GetScale());
        }
    }
}
