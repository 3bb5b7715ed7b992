internal static partial class PolygonClipper {
    /// <summary>
    /// Clips the polygon against each side of the bounds in turn: left, right, bottom, then top.
    /// Each pass takes the previous pass's output, so the result may be empty.
    /// </summary>
    public static System.Collections.Generic.List<Point2D> ClipPolygon(Bounds bounds, System.Collections.Generic.IList<Point2D> polygon) {
        System.Collections.Generic.List<Point2D> clippedLeft = ClipAgainstEdge(bounds, ClipEdge.Left, polygon);
        System.Collections.Generic.List<Point2D> clippedRight = ClipAgainstEdge(bounds, ClipEdge.Right, clippedLeft);
        System.Collections.Generic.List<Point2D> clippedBottom = ClipAgainstEdge(bounds, ClipEdge.Bottom, clippedRight);
        return ClipAgainstEdge(bounds, ClipEdge.Top, clippedBottom);
    }
    private static System.Collections.Generic.List<Point2D> ClipAgainstEdge(Bounds bounds, ClipEdge edge, System.Collections.Generic.IList<Point2D> input) {
        // An empty input gives an empty output, which also avoids reading input[-1] below.
        if (input.Count == 0) {
            return new System.Collections.Generic.List<Point2D>();
        }
        System.Collections.Generic.List<Point2D> output = new System.Collections.Generic.List<Point2D>(input.Count);
        // Starting with the last vertex as previous closes the polygon, so the edge from the last
        // vertex back to the first is also clipped.
        Point2D previous = input[input.Count - 1];
        for (int index = 0; index < input.Count; index++) {
            Point2D current = input[index];
            bool currentInside = IsInside(bounds, edge, current);
            bool previousInside = IsInside(bounds, edge, previous);
            // Both inside: keep current. Leaving: add only the crossing point. Entering: add the
            // crossing point, then current. Both outside: add nothing.
            if (previousInside & currentInside) {
                output.Add(current);
            } else if (previousInside) {
                output.Add(Intersect(bounds, edge, previous, current));
            } else if (currentInside) {
                output.Add(Intersect(bounds, edge, previous, current));
                output.Add(current);
            }
            previous = current;
        }
        return output;
    }
    /// <summary>
    /// Left and bottom include the boundary, while right and top exclude it, so a point with X
    /// equal to Right counts as outside.
    /// </summary>
    private static bool IsInside(Bounds bounds, ClipEdge edge, Point2D point) {
        switch (edge) {
        case ClipEdge.Left:
            return !(point.X() < bounds.Left());
        case ClipEdge.Right:
            return !(point.X() >= bounds.Right());
        case ClipEdge.Bottom:
            return !(point.Y() < bounds.Bottom());
        case ClipEdge.Top:
            return !(point.Y() >= bounds.Top());
        default:
            throw new System.ArgumentException(StringTable.Lookup(1353981930));
        }
    }
    private static Point2D Intersect(Bounds bounds, ClipEdge edge, Point2D start, Point2D end) {
        // A zero-length segment has no direction, so its start point is returned as the crossing.
        if (start.x.Equals(end.x) && start.y.Equals(end.y)) {
            return start;
        }
        switch (edge) {
        case ClipEdge.Left:
            // This guards the division below. A segment parallel to the edge has no single
            // crossing point.
            if (end.X().Equals(start.X())) {
                throw new System.ArgumentException(StringTable.Lookup(1353981917));
            }
            // Example: with Left 0, start (-2,0) and end (2,4), y = 0 + 4*(0-(-2))/4 = 2, giving
            // (0,2).
            return new Point2D(bounds.Left(), start.Y() + (end.Y() - start.Y()) * (bounds.Left() - start.X()) / (end.X() - start.X()));
        case ClipEdge.Right:
            if (end.X().Equals(start.X())) {
                throw new System.ArgumentException(StringTable.Lookup(1353981917));
            }
            return new Point2D(bounds.Right(), start.Y() + (end.Y() - start.Y()) * (bounds.Right() - start.X()) / (end.X() - start.X()));
        case ClipEdge.Bottom:
            if (end.Y().Equals(start.Y())) {
                throw new System.ArgumentException(StringTable.Lookup(1353981917));
            }
            // Same interpolation with the axes swapped: x moves along the segment in proportion to
            // how far Bottom lies between the two y values.
            return new Point2D(start.X() + (end.X() - start.X()) * (bounds.Bottom() - start.Y()) / (end.Y() - start.Y()), bounds.Bottom());
        case ClipEdge.Top:
            if (end.Y().Equals(start.Y())) {
                throw new System.ArgumentException(StringTable.Lookup(1353981917));
            }
            return new Point2D(start.X() + (end.X() - start.X()) * (bounds.Top() - start.Y()) / (end.Y() - start.Y()), bounds.Top());
        default:
            throw new System.ArgumentException(StringTable.Lookup(1353981917));
        }
    }
}
