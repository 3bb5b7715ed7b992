using System.Collections.Generic;

/// <summary>
/// A categorized series that can stack its bars on those of other series of the same group.
/// </summary>
internal interface VariantSeries
{
    /// <summary>Whether the bars are stacked.</summary>
    bool AutoRange();

    /// <summary>The stack group: series with the same group stack together.</summary>
    string Format();

    IList<IndexedBase> GetItems();

    double GetWeight();
}
