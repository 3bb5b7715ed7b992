using System.Collections.Generic;

/// <summary>
/// Builds one hash code from several values.
/// </summary>
internal static class HashHelper
{
    /// <summary>
    /// Order matters; a null value counts as 0.
    /// </summary>
    public static int Combine(IEnumerable<object> values)
    {
        unchecked
        {
            int hash = 17;
            foreach (object value in values)
            {
                hash = hash * 31 + (value != null ? value.GetHashCode() : 0);
            }
            return hash;
        }
    }
}
