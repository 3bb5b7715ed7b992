/*
 * Planar helpers over Point2D values, all static and stateless. NearestPointOnPolyline projects
 * the point onto each consecutive segment through ProjectOntoSegment, which clamps the ratio from
 * ProjectionParameter so the result stays on the segment. IsPointInPolygon, Simplify and Centroid
 * each make one pass over their list.
 */
using System;
using System.Collections.Generic;

internal static class Geometry
{
    public static Point2D NearestPointOnPolyline(Point2D point, IList<Point2D> polyline)
    {
        if (polyline == null)
        {
            throw new ArgumentNullException(StringTable.Lookup(1354098990));
        }
        int index;
        Point2D candidate;
        double bestDistance = double.MaxValue;
        Point2D start, end;
        double distance;
        Point2D nearest;
        nearest = default(Point2D);
        // Segments with an empty end or projection are skipped, and if none is left the default
        // Point2D is returned. Comparing squared distances avoids a square root, and the strict
        // comparison keeps the earliest segment on ties.
        for (index = 0; index + 1 < polyline.Count; index++)
        {
            start = polyline[index];
            end = polyline[index + 1];
            if (!Point2D.IsEmptyPoint(start))
            {
                if (!Point2D.IsEmptyPoint(end))
                {
                    candidate = ProjectOntoSegment(point, start, end);
                    if (!Point2D.IsEmptyPoint(candidate))
                    {
                        distance = (point - candidate).MagnitudeSquared();
                        if (distance < bestDistance)
                        {
                            nearest = candidate;
                            bestDistance = distance;
                        }
                    }
                }
            }
        }
        return nearest;
    }
    public static Point2D ProjectOntoSegment(Point2D point, Point2D start, Point2D end)
    {
        double deltaX = end.x - start.x;
        double deltaY = end.y - start.y;
        double parameter = ProjectionParameter(point, start, end);
        // NaN marks a degenerate segment, which gives the start point. For start (0,0), end (10,0)
        // and point (15,3) the ratio is 150/100 = 1.5, which is clamped to 1 and gives (10,0).
        if (double.IsNaN(parameter))
        {
            parameter = 0;
        }
        if (parameter < 0)
        {
            parameter = 0;
        }
        if (parameter > 1)
        {
            parameter = 1;
        }
        return new Point2D(start.x + parameter * deltaX, start.y + parameter * deltaY);
    }
    public static double ProjectionParameter(Point2D point, Point2D start, Point2D end)
    {
        double deltaX = end.x - start.x;
        double deltaY = end.y - start.y;
        double dot = (point.x - start.x) * deltaX + (point.y - start.y) * deltaY;
        double lengthSquared = deltaX * deltaX + deltaY * deltaY;
        // Segments shorter than 0.001 count as points, so the code never divides by a length close
        // to zero.
        if (lengthSquared < 0.000001)
        {
            return double.NaN;
        }
        return dot / lengthSquared;
    }
    public static bool IsPointInPolygon(Point2D point, IList<Point2D> polygon)
    {
        if (polygon == null)
        {
            return false;
        }
        int current;
        Point2D vertex;
        int previous;
        bool inside;
        int count = polygon.Count;
        inside = false;
        current = 0;
        // Even-odd ray test. Starting previous at the last vertex includes the closing edge, and
        // each edge crossed to the right of the point flips the result.
        previous = count - 1;
        while (current < count)
        {
            vertex = polygon[current];
            bool currentAbove = vertex.Y() > point.Y();
            vertex = polygon[previous];
            // Only edges whose ends lie on opposite sides of the point's horizontal line count, so
            // the division below never has a zero denominator.
            if (currentAbove != vertex.Y() > point.Y())
            {
                double pointX = point.X();
                vertex = polygon[previous];
                double previousX = vertex.X();
                vertex = polygon[current];
                double edgeWidth = previousX - vertex.X();
                double pointY = point.Y();
                vertex = polygon[current];
                double offsetY = pointY - vertex.Y();
                vertex = polygon[previous];
                double previousY = vertex.Y();
                vertex = polygon[current];
                double crossingOffset = edgeWidth * (offsetY / (previousY - vertex.Y()));
                vertex = polygon[current];
                if (pointX < crossingOffset + vertex.X())
                {
                    inside = !inside;
                }
            }
            previous = current++;
        }
        return inside;
    }
    public static IList<Point2D> Simplify(IList<Point2D> points, double tolerance)
    {
        int index, count;
        List<Point2D> result;
        int lastKept;
        double toleranceSquared = tolerance * tolerance;
        count = points.Count;
        result = new List<Point2D>(count);
        if (count > 0)
        {
            result.Add(points[0]);
            lastKept = 0;
            for (index = 1; index < count; index++)
            {
                // The final point is always kept. With tolerance 1, the points (0,0), (0.5,0),
                // (2,0), (2.2,0) keep (0,0), (2,0) and (2.2,0), because (0.5,0) is less than 1
                // from the last kept point.
                if (!(points[lastKept].DistanceSquaredTo(points[index]) < toleranceSquared) || index == count - 1)
                {
                    lastKept = index;
                    result.Add(points[index]);
                }
            }
        }
        return result;
    }
    public static Point2D Centroid(IList<Point2D> points)
    {
        double centerX = 0;
        double centerY = 0;
        double area = 0;
        for (int index = 0; index < points.Count; index++)
        {
            int next = (index + 1) % points.Count;
            // Shoelace terms for every edge, with the modulo closing the ring. The signed area
            // cancels in the division, so winding does not matter. The square
            // (0,0),(2,0),(2,2),(0,2) has crosses summing to 8, area 4 and both sums 24, so its
            // centroid is (1,1). Zero area yields NaN or infinity.
            double cross = points[index].x * points[next].y - points[next].x * points[index].y;
            centerX += (points[index].x + points[next].x) * cross;
            centerY += (points[index].y + points[next].y) * cross;
            area += cross;
        }
        area *= 0.5;
        centerX /= 6 * area;
        centerY /= 6 * area;
        return new Point2D(centerX, centerY);
    }
}
