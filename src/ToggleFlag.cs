/*
 * Holds a boolean as an int, 0 or 1, so it can be changed with Interlocked operations. TrySwitch
 * flips it atomically only from an expected value, SetValue overwrites it, and the read members
 * and conversions all return IsSet.
 */
using System;
using System.Threading;

internal sealed class ToggleFlag
{
    private int _value;

    public ToggleFlag(bool initialValue)
    {
        _value = initialValue ? 1 : 0;
    }

    public bool IsSet()
    {
        return _value != 0;
    }

    public bool TrySwitch(bool expected)
    {
        // Stores the opposite of expected only if the value still equals expected, and reports
        // whether it did. Example: with 1 stored, TrySwitch(true) stores 0 and returns true; a
        // second TrySwitch(true) sees 0 and returns false.
        return Interlocked.CompareExchange(ref _value, Convert.ToInt32(!expected), Convert.ToInt32(expected)) == Convert.ToInt32(expected);
    }

    public void SetValue(bool newValue)
    {
        Interlocked.Exchange(ref _value, Convert.ToInt32(newValue));
    }

    public static implicit operator ToggleFlag(bool value)
    {
        // Each conversion creates a new instance, so flags assigned from the same bool do not
        // share state.
        return new ToggleFlag(value);
    }

    public static explicit operator bool(ToggleFlag flag)
    {
        // A null flag throws InvalidCastException instead of converting to false.
        if (flag == null)
        {
            throw new InvalidCastException();
        }
        return flag.IsSet();
    }

    public bool Check()
    {
        return this.IsSet();
    }

    public static bool IsSetOf(ToggleFlag flag)
    {
        if (flag == null)
        {
            throw new InvalidCastException();
        }
        return flag.IsSet();
    }
}
