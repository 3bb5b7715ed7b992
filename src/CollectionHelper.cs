using System.Collections.Generic;

/// <summary>
/// Collection helpers of the JSON copy.
/// </summary>
internal static class CollectionHelper
{
    public static T[] EmptyArray<T>()
    {
        return EmptyHolder<T>.Value;
    }

    public static void AddRange<T>(IList<T> list, IEnumerable<T> items)
    {
        foreach (T item in items)
        {
            list.Add(item);
        }
    }

    private static class EmptyHolder<T>
    {
        public static readonly T[] Value = new T[0];
    }
}
