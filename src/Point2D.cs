using System;

/// <summary>
/// Point in screen space (pixels, y down). The difference of two points is a Vector2, and a
/// Vector2 moves a point. A NaN coordinate marks an empty point.
/// </summary>
internal struct Point2D : IEquatable<Point2D>
{
    internal double x;
    internal double y;

    public Point2D(double x, double y)
    {
        this.x = x;
        this.y = y;
    }

    public double X()
    {
        return x;
    }

    public double Y()
    {
        return y;
    }

    public static bool IsEmptyPoint(Point2D point)
    {
        return double.IsNaN(point.x) || double.IsNaN(point.y);
    }

    public double DistanceTo(Point2D point)
    {
        return Math.Sqrt(DistanceSquaredTo(point));
    }

    public double DistanceSquaredTo(Point2D point)
    {
        double dx = point.x - x;
        double dy = point.y - y;
        return dx * dx + dy * dy;
    }

    public static Point2D operator +(Point2D point, Vector2 vector)
    {
        return new Point2D(point.x + vector.Horizontal, point.y + vector.Vertical);
    }

    public static Point2D operator -(Point2D point, Vector2 vector)
    {
        return new Point2D(point.x - vector.Horizontal, point.y - vector.Vertical);
    }

    public static Vector2 operator -(Point2D first, Point2D second)
    {
        return new Vector2(first.x - second.x, first.y - second.y);
    }

    public override bool Equals(object obj)
    {
        return obj is Point2D && Equals((Point2D)obj);
    }

    public bool Equals(Point2D other)
    {
        return x.Equals(other.x) && y.Equals(other.y);
    }

    public override int GetHashCode()
    {
        return (x.GetHashCode() * 397) ^ y.GetHashCode();
    }
}
