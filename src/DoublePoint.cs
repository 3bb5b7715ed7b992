using System;

/// <summary>
/// Point in data space (axis values). A NaN coordinate makes it not valid, as Undefined is.
/// </summary>
internal struct DoublePoint : IEquatable<DoublePoint>
{
    public static readonly DoublePoint Undefined = new DoublePoint(double.NaN, double.NaN);

    private readonly double x;
    private readonly double y;

    public DoublePoint(double x, double y)
    {
        this.x = x;
        this.y = y;
    }

    public double GetX()
    {
        return x;
    }

    public double GetY()
    {
        return y;
    }

    public bool IsValid()
    {
        return !double.IsNaN(x) && !double.IsNaN(y);
    }

    public override bool Equals(object obj)
    {
        return obj is DoublePoint && Equals((DoublePoint)obj);
    }

    public bool Equals(DoublePoint other)
    {
        return x.Equals(other.x) && y.Equals(other.y);
    }

    public override int GetHashCode()
    {
        return (x.GetHashCode() * 397) ^ y.GetHashCode();
    }
}
