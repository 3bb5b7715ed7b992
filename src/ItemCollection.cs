/*
 * Read-only list of dock contents that works in one of two modes, chosen by the owner passed to
 * the constructor. With an owner, indexing, counting, lookup and containment are computed live
 * from the owner's Contents, counting only items whose DockState equals the owner's, and
 * RemoveItem throws. Without an owner, these members use the wrapped list, which the static
 * sharedItems field makes common to every instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

public sealed class ItemCollection : ReadOnlyCollection<IDockContent>
{
    private DockPane panel;
    internal ItemCollection(DockPane owner) : base(sharedItems)
    {
        panel = owner;
    }
    private static List<IDockContent> sharedItems = new List<IDockContent>(0);
    private DockPane GetPanel()
    {
        return panel;
    }
    /// <summary>
    /// Hides the base indexer. With an owner, the base Count and enumeration still read the wrapped
    /// list, not the filtered view.
    /// </summary>
    public new IDockContent this[int index]
    {
        get
        {
            if (GetPanel() != null)
            {
                return GetVisibleItem(index);
            }
            return Items[index];
        }
    }
    internal int AddItem(IDockContent item)
    {
        // Duplicates are not added, and the existing position is returned instead.
        if (ContainsItem(item))
        {
            return IndexOfItem(item);
        }
        Items.Add(item);
        return CountItems() - 1;
    }
    internal void InsertItem(IDockContent item, int index)
    {
        // Out-of-range positions and items already present are ignored silently. The range is
        // checked against the wrapped list, so an index equal to its count is refused.
        if (index < 0)
        {
            return;
        }
        if (index > Items.Count - 1)
        {
            return;
        }
        if (ContainsItem(item))
        {
            return;
        }
        Items.Insert(index, item);
    }
    public bool ContainsItem(IDockContent item)
    {
        if (GetPanel() != null)
        {
            return IndexOfVisibleItem(item) != -1;
        }
        return Items.Contains(item);
    }
    public int CountItems()
    {
        if (GetPanel() != null)
        {
            return CountVisibleItems();
        }
        return Count;
    }
    public int IndexOfItem(IDockContent item)
    {
        if (GetPanel() != null)
        {
            return IndexOfVisibleItem(item);
        }
        if (!ContainsItem(item))
        {
            return -1;
        }
        return Items.IndexOf(item);
    }
    internal void RemoveItem(IDockContent item)
    {
        if (GetPanel() != null)
        {
            throw new System.InvalidOperationException();
        }
        if (!ContainsItem(item))
        {
            return;
        }
        Items.Remove(item);
    }
    private int CountVisibleItems()
    {
        int count = 0;
        foreach (IDockContent document in GetPanel().Contents)
        {
            if (document.DockHandler.DockState == GetPanel().DockState)
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// visibleIndex counts the matching items seen so far. For Contents whose states match, differ
    /// and match, index 1 returns the third item. Running out of items throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private IDockContent GetVisibleItem(int index)
    {
        IDockContent document = default;
        int visibleIndex = -1;
        foreach (IDockContent candidate in GetPanel().Contents)
        {
            document = candidate;
            if (document.DockHandler.DockState == GetPanel().DockState)
            {
                visibleIndex++;
            }
            if (visibleIndex == index)
            {
                return document;
            }
        }
        throw new System.ArgumentOutOfRangeException();
    }
    private int IndexOfVisibleItem(IDockContent item)
    {
        IDockContent document;
        if (item == null)
        {
            return -1;
        }
        int visibleIndex = -1;
        foreach (IDockContent candidate in GetPanel().Contents)
        {
            document = candidate;
            if (document.DockHandler.DockState != GetPanel().DockState)
            {
                continue;
            }
            visibleIndex++;
            // Matching is by reference, not by Equals.
            if (ReferenceEquals(document, item))
            {
                return visibleIndex;
            }
        }
        return -1;
    }
}
