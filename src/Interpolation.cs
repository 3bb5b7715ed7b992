using System;

internal static class Interpolation
{
    // Computes the Hermite basis weights for the given step.
    public static void HermiteWeights(int controlPoints, int resolution, out double x0, out double y0, out double dy0, out double dy1)
    {
        double t = resolution / 1000.0;
        double t2 = (double)controlPoints / resolution;

        x0 = (
            t2 * t2 * t2 * 2.0
            - t2 * t2 * 3.0
            + 1.0);
        y0 = (
            t2 * t2 * 3.0
            - t2 * t2 * t2 * 2.0);
        dy0 = t * t2 * (
            t2 * t2
            - 2.0 * t2
            + 1);
        dy1 = t * t2 * (
            t2 * t2
            - t2);
    }

    /// <summary>
    /// Constrains a value to lie between two further values.
    /// </summary>
    /// <typeparam name="T">The IComparable type that implements generic comparison of the object.</typeparam>
    /// <param name="value">The value to constrain.</param>
    /// <param name="min">The minimum permitted value.</param>
    /// <param name="max">The maximum permitted value.</param>
    /// <returns>The value.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="min"/> or <paramref name="max"/> is <c>null</c>.</exception>
    public static T Clamp<T>(this T value, T min, T max)
        where T : IComparable<T>
    {
        // For value types these null checks are never true.
        if (min == null)
        {
            throw new ArgumentNullException(nameof(min));
        }

        if (max == null)
        {
            throw new ArgumentNullException(nameof(max));
        }

        if (value.CompareTo(max) > 0)
        {
            return max;
        }

        // If min is greater than max, a value above max still returns max.
        return value.CompareTo(min) < 0 ? min : value;
    }
}
