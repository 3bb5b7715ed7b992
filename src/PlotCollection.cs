using System.Collections.Generic;

/// <summary>
/// List collection for a specified child type which maintains a reference to its parent.
/// </summary>
/// <typeparam name="T">The type of the child.</typeparam>
internal sealed class PlotCollection<T> : System.Collections.Generic.IList<T> where T : NotifyBase
{
    private readonly List<T> items = new List<T>();

    private readonly EventRelay parent;

    /// <summary>
    /// Listeners receive the added and removed items, and whichever side has no items is null.
    /// </summary>
    private System.EventHandler<ItemsChangedEventArgs<T>> changed;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:PlotCollection"/> class.
    /// </summary>
    /// <param name="parent">The parent instance.</param>
    public PlotCollection(EventRelay parent)
    {
        this.parent = parent;
    }

    /// <summary>
    /// Lock-free subscribe: the combine is retried until no other thread has replaced the delegate
    /// between the read and the swap.
    /// </summary>
    public void AddChangeListener(System.EventHandler<ItemsChangedEventArgs<T>> value)
    {
        System.EventHandler<ItemsChangedEventArgs<T>> eventHandler = this.changed;
        while (true)
        {
            System.EventHandler<ItemsChangedEventArgs<T>> eventHandler2 = eventHandler;
            System.EventHandler<ItemsChangedEventArgs<T>> value2 = (System.EventHandler<ItemsChangedEventArgs<T>>)System.Delegate.Combine(eventHandler2, value);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref this.changed, value2, eventHandler2);
            if (object.ReferenceEquals(eventHandler, eventHandler2))
            {
                break;
            }
        }
    }

    /// <summary>
    /// This uses the same retry loop with Delegate.Remove, and removing a handler that was never
    /// added leaves the invocation list unchanged.
    /// </summary>
    public void RemoveChangeListener(System.EventHandler<ItemsChangedEventArgs<T>> value)
    {
        System.EventHandler<ItemsChangedEventArgs<T>> eventHandler = this.changed;
        while (true)
        {
            System.EventHandler<ItemsChangedEventArgs<T>> eventHandler2 = eventHandler;
            System.EventHandler<ItemsChangedEventArgs<T>> value2 = (System.EventHandler<ItemsChangedEventArgs<T>>)System.Delegate.Remove(eventHandler2, value);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref this.changed, value2, eventHandler2);
            if (object.ReferenceEquals(eventHandler, eventHandler2))
            {
                break;
            }
        }
    }

    /// <summary>
    /// Gets the number of elements in this list.
    /// </summary>
    public int Count
    {
        get
        {
            return this.items.Count;
        }
    }

    /// <summary>
    /// Returns a value indicating whether the collection is read only (always returns false).
    /// </summary>
    public bool IsReadOnly
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Gets or sets the child control at the specified index.
    /// </summary>
    public T this[int index]
    {
        get
        {
            T res = this.items[index];
            return res;
        }
        set
        {
            T t = value;
            t.SetParent(this.parent);
            this.items[index] = value;
        }
    }

    /// <summary>
    /// Returns an <see cref="T:IEnumerator`1" /> instance that iterates through the elements in this collection.
    /// </summary>
    public System.Collections.Generic.IEnumerator<T> GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    /// <summary>
    /// Adds the specified item to this collection.
    /// </summary>
    public void Add(T item)
    {
        // An item may belong to only one parent at a time, so it must be removed from its old
        // collection, which clears its parent, before it is added here.
        if (item.GetParent() != null)
        {
            throw new System.InvalidOperationException("Cannot add an item which is already the child of a different item.");
        }
        // The parent is set before the item enters the list, so listeners notified below already
        // see it attached.
        item.SetParent(this.parent);
        this.items.Add(item);
        this.RaiseChanged(new T[] { item }, null);
    }

    /// <summary>
    /// Removes all elements from this collection.
    /// </summary>
    public void Clear()
    {
        // Items are detached and gathered first because they are reported after the list is
        // emptied. An empty collection still raises the event, with an empty removed list.
        List<T> list = new List<T>();
        foreach (T t in this.items)
        {
            t.SetParent(null);
            list.Add(t);
        }
        this.items.Clear();
        this.RaiseChanged(null, list);
    }

    /// <summary>
    /// Determines whether this collection contains the specified item.
    /// </summary>
    public bool Contains(T item)
    {
        bool res = this.items.Contains(item);
        return res;
    }

    /// <summary>
    /// Copies all elements in this collection to the specified array starting from the specified index.
    /// </summary>
    public void CopyTo(T[] array, int arrayIndex)
    {
        this.items.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Removes the specified item from this collection, and returns a value indicating whether this item was present in the collection.
    /// </summary>
    public bool Remove(T item)
    {
        item.SetParent(null);
        bool result = this.items.Remove(item);
        // Only an actual removal is reported.
        if (result)
        {
            this.RaiseChanged(null, new T[] { item });
        }
        return result;
    }

    /// <summary>
    /// Returns the index of the specified item in the collection.
    /// </summary>
    public int IndexOf(T item)
    {
        int res = this.items.IndexOf(item);
        return res;
    }

    /// <summary>
    /// Inserts the specified element at the specified index into this list.
    /// </summary>
    public void Insert(int index, T item)
    {
        if (item.GetParent() != null)
        {
            throw new System.InvalidOperationException("Cannot add an item which is already the child of a different item.");
        }
        item.SetParent(this.parent);
        this.items.Insert(index, item);
        this.RaiseChanged(new T[] { item }, null);
    }

    /// <summary>
    /// Removes the element at the specified index from this list.
    /// </summary>
    public void RemoveAt(int index)
    {
        // Reading through the indexer makes an out-of-range index throw before any parent is
        // cleared.
        T val = this[index];
        val.SetParent(null);
        this.items.RemoveAt(index);
        this.RaiseChanged(null, new T[] { val });
    }

    private void RaiseChanged(System.Collections.Generic.IEnumerable<T> ins, System.Collections.Generic.IEnumerable<T> outs)
    {
        // The field is copied to a local so that a concurrent unsubscribe cannot null it between
        // the check and the call.
        System.EventHandler<ItemsChangedEventArgs<T>> handler = this.changed;
        if (handler != null)
        {
            handler(this, new ItemsChangedEventArgs<T>(ins, outs));
        }
    }
}
