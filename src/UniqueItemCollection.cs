using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// A read only list of unique <see cref="DockPane"/> items
/// </summary>
public sealed class UniqueItemCollection : ReadOnlyCollection<DockPane>
{
    /// <summary>
    /// Instantiates an empty collection
    /// </summary>
    public UniqueItemCollection()
        : base(new List<DockPane>())
    {
    }

    /// <summary>
    /// adds the item to the list unless it is already there
    /// </summary>
    /// <param name="item">The item</param>
    /// <returns> The index of item</returns>
    internal int AddUnique(DockPane item)
    {
        // Keeps items unique; a duplicate is not added again and its existing index is returned
        // instead.
        if (Items.Contains(item))
            return Items.IndexOf(item);

        Items.Add(item);
        // The new item was appended, so its index is the last one.
        return Count - 1;
    }

    /// <summary>
    /// Inserts the item in a given list 
    /// of items at a specific index
    /// </summary>
    /// <param name="item">The item to insert</param>
    /// <param name="targetIndex">The index</param>
    internal void InsertUnique(DockPane item, int targetIndex)
    {
        if (targetIndex < 0)
            return;

        // An index equal to Count is rejected, so this method can never append; use AddUnique to
        // add at the end.
        if (targetIndex > Items.Count - 1)
            return;

        // Items already present are ignored silently, the same as an out-of-range index.
        if (Contains(item))
            return;

        Items.Insert(targetIndex, item);
    }

    /// <summary>
    /// Releases all the items in the list
    /// </summary>
    internal void DisposeAll()
    {
        if (NativeHelper.IsAvailable() == true)
        {
            // On Mono the items are copied first so that disposing one can change this collection
            // without breaking the loop.
            List<DockPane> tmp = new List<DockPane>(Items);
            foreach (DockPane item in tmp)
            {
                item.Dispose();
            }
            tmp.Clear();
        }
        else
        {
            // Walks backwards so the indexes still to be visited stay valid if disposing an item
            // removes it from this collection.
            for (int i = Count - 1; i >= 0; i--)
            {
                this[i].Dispose();
            }
        }
    }
    /// <summary>
    /// Removes a specific item from the list
    /// </summary>
    /// <param name="item">The item</param>
    internal void RemoveItem(DockPane item)
    {
        Items.Remove(item);
    }
}
