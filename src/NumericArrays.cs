/// <summary>
/// Fills arrays with one value.
/// </summary>
internal static class NumericArrays
{
    public static void FillMatrix(double[,] matrix, double value)
    {
        for (int i = 0; i < matrix.GetLength(0); i++)
        {
            for (int j = 0; j < matrix.GetLength(1); j++)
            {
                matrix[i, j] = value;
            }
        }
    }
}
