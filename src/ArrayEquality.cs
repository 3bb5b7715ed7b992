/// <summary>
/// Compares two arrays element by element; two null arrays are equal.
/// </summary>
internal static class ArrayEquality
{
    public static bool AreEqual(int[] first, int[] second)
    {
        if (first == second)
        {
            return true;
        }
        if (first == null || second == null || first.Length != second.Length)
        {
            return false;
        }
        for (int i = 0; i < first.Length; i++)
        {
            if (first[i] != second[i])
            {
                return false;
            }
        }
        return true;
    }
}
