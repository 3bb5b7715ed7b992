/*
 * Pairs a double value with a DimensionUnit as an immutable value compared field by field.
 */
using System;

internal struct Dimension : IEquatable<Dimension>
{
    private readonly DimensionUnit unit;
    private readonly double value;
    public Dimension(double value, DimensionUnit unit)
    {
        this.value = value;
        this.unit = unit;
    }

    public double GetValue()
    {
        return this.value;
    }

    public DimensionUnit GetUnit()
    {
        return this.unit;
    }

    public bool Equals(Dimension other)
    {
        // double.Equals treats NaN as equal to NaN, unlike the == operator.
        return (this.value.Equals(other.value) && this.unit.Equals(other.unit));
    }
}
