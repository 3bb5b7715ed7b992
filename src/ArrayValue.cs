/*
 * Exposes one element of an array, chosen by an index vector, as a value source of kind 10: reads
 * and writes go through Array.GetValue and Array.SetValue using the stored indices.
 */
using System;

internal sealed class ArrayValue : TypedValueSource
{
    private Array values;
    private int[] indices;

    public ArrayValue() : base(10)
    {
    }

    public Array Values()
    {
        return values;
    }

    public void SetValues(Array array)
    {
        values = array;
    }

    public int[] Indices()
    {
        return indices;
    }

    public void SetIndices(int[] positions)
    {
        indices = positions;
    }

    public override object TransferValue()
    {
        // Indices must hold one entry per array dimension, or Array.GetValue throws.
        return Values().GetValue(Indices());
    }

    public override void TransferValue(object value)
    {
        Values().SetValue(value, Indices());
    }

    public override ObjectWrapper Clone()
    {
        ArrayValue copy = new ArrayValue();
        // The array and indices are shared by reference, so the clone addresses the same element.
        copy.SetValues(Values());
        copy.SetIndices(Indices());
        copy.SetValueType(GetValueType());
        copy.SetTargetType(GetTargetType());
        return copy;
    }

    public override ObjectWrapper Merge(ObjectWrapper source)
    {
        SetTargetType(source.GetTargetType());
        // Sources of any other kind throw, but only after the target type has already been copied.
        if (source.GetKind() == 10)
        {
            ArrayValue other = (ArrayValue)source;
            SetValues(other.Values());
            SetIndices(other.Indices());
            SetValueType(other.GetValueType());
        }
        else
        {
            throw new ArgumentOutOfRangeException();
        }
        return this;
    }

    public override bool StateChanged(TypedValueSource source)
    {
        ArrayValue other = (ArrayValue)source;
        // Compares the array by reference and the indices by value.
        return Values() == other.Values() && ArrayEquality.AreEqual(Indices(), other.Indices());
    }
}
