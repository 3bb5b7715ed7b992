/*
 * Samples a smooth curve through control points by joining one cubic Hermite segment per pair of
 * neighbouring points, each end tangent taken from the points on either side and scaled by a
 * tension. BuildCurve fixes one tension for every segment, ComputeCurve converts DoublePoint input
 * to Point2D and back around ComputeSegments, and ComputeSegments chooses the four points for each
 * AddSegment call, wrapping around for closed curves, while AddSegment evaluates the cubic and
 * appends samples to the shared result list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Builds smooth cardinal spline curves through a list of points
/// </summary>
internal sealed partial class CurveGenerator : CurveBase
{
    /// <summary>
    /// Caps the sample count per segment, so AddSegment emits at most 999 points for one segment.
    /// </summary>
    private const int MaxSegments = 1000;

    private readonly double tension;

    public CurveGenerator(double tension)
    {
        this.tension = tension;
    }

    public double GetTension()
    {
        return tension;
    }

    public List<DoublePoint> BuildCurve(List<DoublePoint> points, bool closed, double step)
    {
        return ComputeCurve(points, GetTension(), null, closed, step);
    }

    public List<Point2D> BuildCurve(IList<Point2D> points, bool closed, double step)
    {
        return ComputeSegments(points, GetTension(), null, closed, step);
    }

    /// <summary>
    /// The converter delegate is created once and kept in a static field; each curve point is then
    /// copied back so the caller gets the same point type it passed in.
    /// </summary>
    internal static List<DoublePoint> ComputeCurve(List<DoublePoint> points, double tension, IList<double> tensions, bool closed, double step)
    {
        Func<DoublePoint, Point2D> converter = DelegateCache.cachedConverter;
        if (converter == null)
        {
            converter = DelegateCache.Instance.ToPoint2D;
            DelegateCache.cachedConverter = converter;
        }

        List<Point2D> curve = ComputeSegments(points.Select(converter).ToList(), tension, tensions, closed, step);
        List<DoublePoint> result = new List<DoublePoint>(curve.Count);
        foreach (Point2D point in curve)
        {
            result.Add(new DoublePoint(point.X(), point.Y()));
        }
        return result;
    }

    /// <summary>
    /// Returns an empty list for null or empty input and a one-point copy for a single point.
    /// Segment i runs from points[i] to points[i + 1]; the last point only starts a segment, back
    /// to points[0], when the curve is closed.
    /// </summary>
    internal static List<Point2D> ComputeSegments(IList<Point2D> points, double tension, IList<double> tensions, bool closed, double step)
    {
        List<Point2D> result = new List<Point2D>();
        if (points == null)
            return result;

        int count = points.Count;
        if (count < 1)
            return result;

        if (count < 2)
        {
            result.AddRange(points);
            return result;
        }

        if (count == 2)
        {
            if (!closed)
            {
                // With two open points each end serves as its own outer neighbour, giving a single
                // segment.
                AddSegment(result, points[0], points[0], points[1], points[1], tension, tension, step, MaxSegments);
            }
            else
            {
                // Two closed points give an out-and-back curve: first from points[0] to points[1],
                // then from points[1] to points[0].
                AddSegment(result, points[1], points[0], points[1], points[0], tension, tension, step, MaxSegments);
                AddSegment(result, points[0], points[1], points[0], points[1], tension, tension, step, MaxSegments);
            }
            return result;
        }

        bool hasTensions = tensions != null && tensions.Count > 0;
        for (int i = 0; i < count; i++)
        {
            // Per-point tensions are reused cyclically: with two tensions and i = 3 the segment
            // starts with tensions[1] and ends with tensions[0].
            double startTension = hasTensions ? tensions[i % tensions.Count] : tension;
            double endTension = hasTensions ? tensions[(i + 1) % tensions.Count] : tension;

            if (i == 0)
            {
                // An open curve has no point before the first, so points[0] stands in as its own
                // predecessor.
                AddSegment(result, closed ? points[count - 1] : points[0], points[0], points[1], points[2], startTension, endTension, step, MaxSegments);
            }
            else if (i == count - 2)
            {
                AddSegment(result, points[i - 1], points[i], points[i + 1], closed ? points[0] : points[i + 1], startTension, endTension, step, MaxSegments);
            }
            else if (i == count - 1)
            {
                if (closed)
                    AddSegment(result, points[i - 1], points[i], points[0], points[1], startTension, endTension, step, MaxSegments);
            }
            else
            {
                AddSegment(result, points[i - 1], points[i], points[i + 1], points[i + 2], startTension, endTension, step, MaxSegments);
            }
        }
        return result;
    }

    private static void AddSegment(IList<Point2D> result, Point2D p0, Point2D p1, Point2D p2, Point2D p3, double startTension, double endTension, double step, int maxSegments)
    {
        // The tangent at p1 spans its neighbours p0 and p2, and the tangent at p2 spans p1 and p3,
        // each scaled by its own tension.
        double m1x = startTension * (p2.X() - p0.X());
        double m1y = startTension * (p2.Y() - p0.Y());
        double m2x = endTension * (p3.X() - p1.X());
        double m2y = endTension * (p3.Y() - p1.Y());

        // Coefficients of h(t) = a t³ + b t² + c t + d, which gives p1 at t = 0, p2 at t = 1, and
        // slopes m1 and m2 at those ends.
        double ax = m1x + m2x + 2d * p1.X() - 2d * p2.X();
        double ay = m1y + m2y + 2d * p1.Y() - 2d * p2.Y();
        double bx = -2d * m1x - m2x - 3d * p1.X() + 3d * p2.X();
        double by = -2d * m1y - m2y - 3d * p1.Y() + 3d * p2.Y();
        double cx = m1x;
        double cy = m1y;
        double dx = p1.X();
        double dy = p1.Y();

        // The sample count follows the Manhattan length of the chord: p1 = (0, 0), p2 = (10, 0)
        // and step 2 give 5, so t takes 0.25, 0.5, 0.75 and 1. A count below 2 adds nothing, and t
        // = 0 is never sampled, so p1 comes only from the previous segment's end and the first
        // point of an open curve is not added.
        int segments = Math.Min(maxSegments, (int)((Math.Abs(p1.X() - p2.X()) + Math.Abs(p1.Y() - p2.Y())) / step));
        for (int i = 1; i < segments; i++)
        {
            double t = (double)i / (segments - 1);
            result.Add(new Point2D(
                ax * t * t * t + bx * t * t + cx * t + dx,
                ay * t * t * t + by * t * t + cy * t + dy));
        }
    }

    [Serializable]
    private sealed partial class DelegateCache
    {
        public static Func<DoublePoint, Point2D> cachedConverter;
        public static readonly DelegateCache Instance = new DelegateCache();

        public Point2D ToPoint2D(DoublePoint point)
        {
            return new Point2D(point.GetX(), point.GetY());
        }
    }
}
