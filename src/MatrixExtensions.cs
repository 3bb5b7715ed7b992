using System;

/// <summary>
/// The smallest and largest entries of a matrix.
/// </summary>
internal static class MatrixExtensions
{
    /// <summary>
    /// The smallest entry; NaN entries are skipped when excludeNaN is set, else a NaN wins. NaN
    /// when there is no other.
    /// </summary>
    public static double Minimum(double[,] matrix, bool excludeNaN)
    {
        double result = double.NaN;
        foreach (double value in matrix)
        {
            if (double.IsNaN(value))
            {
                if (excludeNaN)
                {
                    continue;
                }
                return double.NaN;
            }
            result = double.IsNaN(result) ? value : Math.Min(result, value);
        }
        return result;
    }

    /// <summary>The largest entry; NaN entries are skipped. NaN when there is no other.</summary>
    public static double Maximum(double[,] matrix)
    {
        double result = double.NaN;
        foreach (double value in matrix)
        {
            if (!double.IsNaN(value))
            {
                result = double.IsNaN(result) ? value : Math.Max(result, value);
            }
        }
        return result;
    }
}
