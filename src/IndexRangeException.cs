/*
 * Exception for an index outside a range. Create fills a looked-up message template with the index
 * and the count.
 */
using System;

[Serializable]
internal sealed partial class IndexRangeException : Exception
{
    public IndexRangeException(string message) : base(message)
    {
    }

    public static IndexRangeException Create(int index, int count)
    {
        string format = StringTable.Lookup(1354053571);
        return new IndexRangeException(string.Format(format, index, count));
    }
}
