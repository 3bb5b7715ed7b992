using System.Collections.Generic;

/// <summary>
/// The CSV copy's writing options: the smallest form ExpandoObjectWriter needs (the order of a
/// dynamic record's keys, or null for the record's own); the CSV copy's step completes it.
/// </summary>
internal interface IWriterConfiguration
{
    IComparer<string> KeyComparer();
}
