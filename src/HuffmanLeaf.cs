/*
 * Holds one non-negative integer that is fixed at construction. A negative value throws
 * ArgumentException, and the setter is private.
 */
using System;

internal sealed class HuffmanLeaf : Criterion
{
    private int _value;

    public HuffmanLeaf(int value)
    {
        if (value < 0)
        {
            throw new ArgumentException(StringTable.Lookup(1354103020), StringTable.Lookup(1354102999));
        }

        SetValue(value);
    }

    public int GetValue() => _value;

    private void SetValue(int value)
    {
        _value = value;
    }
}
