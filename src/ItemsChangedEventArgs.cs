using System;
using System.Collections.Generic;

/// <summary>
/// What a PlotCollection change added and removed; a side with no items is null.
/// </summary>
internal sealed class ItemsChangedEventArgs<T> : EventArgs
{
    private readonly IEnumerable<T> added;
    private readonly IEnumerable<T> removed;

    public ItemsChangedEventArgs(IEnumerable<T> added, IEnumerable<T> removed)
    {
        this.added = added;
        this.removed = removed;
    }

    public IEnumerable<T> GetAdded()
    {
        return added;
    }

    public IEnumerable<T> GetRemoved()
    {
        return removed;
    }
}
