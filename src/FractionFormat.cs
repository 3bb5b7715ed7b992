/*
 * Writes a value, divided by a factor, as the first fraction with a denominator from 1 to 64 that
 * it matches within epsilon, adding the unit through lookup formats. A value near zero gets a
 * fixed lookup string, and a value matching no such fraction falls back to decimal formatting.
 */
using System;
using System.Globalization;

internal static class FractionFormat
{
    public static string FormatFraction(double value, double factor, string unit, double epsilon, IFormatProvider provider, string format)
    {
        // The zero test uses the raw value, before the division by factor.
        if (System.Math.Abs(value) < epsilon)
        {
            return StringTable.Lookup(1354051749);
        }
        value /= factor;
        // Example: with a value of 0.75, i = 1, 2 and 3 miss their rounded products, but i = 4
        // gives exactly 3, so the result is 3 over 4.
        for (int i = 1; i <= 64; i++)
        {
            double num2 = value * i;
            int num = (int)System.Math.Round(value * i);
            if (!(System.Math.Abs(num2 - num) < epsilon))
            {
                continue;
            }
            // A numerator of 1 is left out when a unit is given.
            string text = (num == 1 && unit != null) ? string.Empty : num.ToString(CultureInfo.InvariantCulture);
            if (i == 1)
            {
                return string.Format(StringTable.Lookup(1354103544), text, unit);
            }
            return string.Format(StringTable.Lookup(1354103533), text, unit, i);
        }
        if (string.IsNullOrEmpty(format))
        {
            format = StringTable.Lookup(1354103544);
        }
        else
        {
            format = StringTable.Lookup(1354101393) + format + StringTable.Lookup(1354103518);
        }
        // A custom format is wrapped between two lookup strings, and a null provider means the
        // current culture.
        return string.Format(provider ?? CultureInfo.CurrentCulture, format, value, unit);
    }
}
