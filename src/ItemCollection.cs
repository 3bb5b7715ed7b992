using System.Collections.Generic;
using System.Collections.ObjectModel;

public sealed class ItemCollection : ReadOnlyCollection<ActiveDocument>
{
    private ChartPanel panel;
    /// <summary>
    /// Every instance wraps the same static list, so Items is shared by all collections.
    /// </summary>
    internal ItemCollection(ChartPanel owner) : base(sharedItems)
    {
        panel = owner;
    }
    private static List<ActiveDocument> sharedItems = new List<ActiveDocument>(0);
    private ChartPanel GetPanel()
    {
        return panel;
    }
    /// <summary>
    /// With a panel attached, indexes count only the panel's visible documents and Items is
    /// ignored.
    /// </summary>
    public new ActiveDocument this[int index]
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
    /// <summary>
    /// An item already present is not added again. Its existing index is returned instead.
    /// </summary>
    internal int AddItem(ActiveDocument item)
    {
        if (ContainsItem(item))
        {
            return IndexOfItem(item);
        }
        Items.Add(item);
        return CountItems() - 1;
    }
    internal void InsertItem(ActiveDocument item, int index)
    {
        if (index < 0)
        {
            return;
        }
        // Only positions 0 to Count-1 are accepted, so appending at Count is silently refused.
        // Duplicates are also ignored.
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
    public bool ContainsItem(ActiveDocument item)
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
    public int IndexOfItem(ActiveDocument item)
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
    internal void RemoveItem(ActiveDocument item)
    {
        // The visible list comes from the panel, so it cannot be edited through this collection.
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
        foreach (ActiveDocument document in GetPanel().Contents)
        {
            if (document.DockHandler.DockState == GetPanel().DockState)
            {
                count++;
            }
        }
        return count;
    }
    private ActiveDocument GetVisibleItem(int index)
    {
        ActiveDocument document = default;
        int visibleIndex = -1;
        foreach (ActiveDocument candidate in GetPanel().Contents)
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
        // Reached when index is beyond the number of visible documents.
        throw new System.ArgumentOutOfRangeException();
    }
    private int IndexOfVisibleItem(ActiveDocument item)
    {
        ActiveDocument document;
        if (item == null)
        {
            return -1;
        }
        int visibleIndex = -1;
        foreach (ActiveDocument candidate in GetPanel().Contents)
        {
            document = candidate;
            if (document.DockHandler.DockState != GetPanel().DockState)
            {
                continue;
            }
            visibleIndex++;
            // Identity match, so Equals overrides are ignored.
            if (ReferenceEquals(document, item))
            {
                return visibleIndex;
            }
        }
        return -1;
    }
}
