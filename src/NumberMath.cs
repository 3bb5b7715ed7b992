/*
 * Stand-alone numeric helpers for counting decimal digits, writing hex digits, nullable min/max
 * and a relative floating-point equality test.
 */
using System;

/// <summary>
/// Small numeric helpers.
/// </summary>
internal static class NumberMath
{
    /// <summary>
    /// Uses a ladder of comparisons. Zero counts as one digit, and ulong.MaxValue, which has 20
    /// digits, reaches the last return.
    /// </summary>
    public static int CountDigits(ulong value)
    {
        if (value < 10UL) return 1;
        if (value < 100UL) return 2;
        if (value < 1000UL) return 3;
        if (value < 10000UL) return 4;
        if (value < 100000UL) return 5;
        if (value < 1000000UL) return 6;
        if (value < 10000000UL) return 7;
        if (value < 100000000UL) return 8;
        if (value < 1000000000UL) return 9;
        if (value < 10000000000UL) return 10;
        if (value < 100000000000UL) return 11;
        if (value < 1000000000000UL) return 12;
        if (value < 10000000000000UL) return 13;
        if (value < 100000000000000UL) return 14;
        if (value < 1000000000000000UL) return 15;
        if (value < 10000000000000000UL) return 16;
        if (value < 100000000000000000UL) return 17;
        if (value < 1000000000000000000UL) return 18;
        if (value < 10000000000000000000UL) return 19;
        return 20;
    }

    /// <summary>
    /// Expects 0 to 15, mapping 0–9 to '0'–'9' and 10–15 to 'a'–'f', so 11 gives 'b'.
    /// </summary>
    public static char ToHexDigit(int value)
    {
        if (value > 9)
        {
            return (char)(ushort)(value - 10 + 'a');
        }
        return (char)(ushort)(value + '0');
    }

    /// <summary>
    /// A missing value is ignored rather than treated as smaller, so the result is null only when
    /// both inputs are null. The two Max helpers do the same.
    /// </summary>
    public static int? MinNullableInt(int? first, int? second)
    {
        if (!first.HasValue)
        {
            return second;
        }
        if (!second.HasValue)
        {
            return first;
        }
        return Math.Min(first.GetValueOrDefault(), second.GetValueOrDefault());
    }

    public static int? MaxNullableInt(int? first, int? second)
    {
        if (!first.HasValue)
        {
            return second;
        }
        if (!second.HasValue)
        {
            return first;
        }
        return Math.Max(first.GetValueOrDefault(), second.GetValueOrDefault());
    }

    public static double? MaxNullableDouble(double? first, double? second)
    {
        if (!first.HasValue)
        {
            return second;
        }
        if (!second.HasValue)
        {
            return first;
        }
        return Math.Max(first.GetValueOrDefault(), second.GetValueOrDefault());
    }

    public static bool AreNearlyEqual(double first, double second)
    {
        // The exact test comes first, so equal infinities compare equal even though their
        // difference is NaN.
        if (first == second)
        {
            return true;
        }
        // The tolerance is the double epsilon times the summed magnitudes plus 10, so it never
        // falls below about 2.2e-15. For 1 and 1 + 1e-15 the tolerance is about 2.7e-15, so the
        // two count as equal.
        double tolerance = (Math.Abs(first) + Math.Abs(second) + 10d) * 2.220446049250313e-16;
        double difference = first - second;
        return -tolerance < difference && tolerance > difference;
    }
}
