/*
 * Holds a TimeSpan as a long tick count so that threads always read and write whole values.
 */
using System;
using System.Threading;

internal sealed class AtomicTimeSpan
{
    private long ticks;

    public AtomicTimeSpan(TimeSpan value)
    {
        ticks = value.Ticks;
    }

    public TimeSpan GetValue()
    {
        // CompareExchange with 0 as both comparand and new value only writes when the field is
        // already 0, so it serves as an atomic read, including on 32-bit platforms where a plain
        // long read can tear.
        return new TimeSpan(Interlocked.CompareExchange(ref ticks, 0L, 0L));
    }

    public void SetValue(TimeSpan value)
    {
        Interlocked.Exchange(ref ticks, value.Ticks);
    }

    public static implicit operator AtomicTimeSpan(TimeSpan value)
    {
        return new AtomicTimeSpan(value);
    }

    public static explicit operator TimeSpan(AtomicTimeSpan value)
    {
        if (value == null)
        {
            // A null wrapper has no value, so the cast throws instead of giving TimeSpan.Zero.
            throw new InvalidCastException();
        }
        return value.GetValue();
    }

    public TimeSpan ReadValue()
    {
        return GetValue();
    }

    public static TimeSpan ToTimeSpan(AtomicTimeSpan value)
    {
        if (value == null)
        {
            throw new InvalidCastException();
        }
        return value.GetValue();
    }
}
