/*
 * A two-component double vector used for differences and offsets between points. It provides
 * length, squared length, scaling, addition, subtraction, negation, in-place normalization and
 * exact component equality.
 */
using System;

internal struct Vector2 : IEquatable<Vector2>
{
    /// <summary>
    /// Fields are mutable, so Normalize changes the instance it is called on; a copy must be stored
    /// back to keep the result.
    /// </summary>
    internal double Horizontal;
    internal double Vertical;

    public Vector2(double horizontal, double vertical)
    {
        Horizontal = horizontal;
        Vertical = vertical;
    }

    public double Magnitude()
    {
        return Math.Sqrt(Horizontal * Horizontal + Vertical * Vertical);
    }

    /// <summary>
    /// Skips the square root; enough when only comparing lengths.
    /// </summary>
    public double MagnitudeSquared()
    {
        return Horizontal * Horizontal + Vertical * Vertical;
    }

    public double X()
    {
        return Horizontal;
    }

    public double Y()
    {
        return Vertical;
    }

    public static Vector2 operator *(Vector2 vector, double factor)
    {
        return new Vector2(vector.Horizontal * factor, vector.Vertical * factor);
    }

    public static Vector2 operator +(Vector2 left, Vector2 right)
    {
        return new Vector2(left.Horizontal + right.Horizontal, left.Vertical + right.Vertical);
    }

    public static Vector2 operator -(Vector2 left, Vector2 right)
    {
        return new Vector2(left.Horizontal - right.Horizontal, left.Vertical - right.Vertical);
    }

    public static Vector2 operator -(Vector2 vector)
    {
        return new Vector2(-vector.Horizontal, -vector.Vertical);
    }

    public void Normalize()
    {
        double length = Math.Sqrt(Horizontal * Horizontal + Vertical * Vertical);
        // A zero vector stays zero instead of dividing by zero and producing NaN.
        if (length > 0d)
        {
            Horizontal /= length;
            Vertical /= length;
        }
    }

    public override string ToString()
    {
        // Components are formatted with the current culture, so the decimal mark follows the
        // thread's culture.
        return Horizontal.ToString() + StringTable.Lookup(1354052743) + Vertical.ToString();
    }

    public bool Equals(Vector2 other)
    {
        // double.Equals compares exactly and treats NaN as equal to NaN, unlike ==.
        if (!Horizontal.Equals(other.Horizontal))
        {
            return false;
        }
        return Vertical.Equals(other.Vertical);
    }
}
