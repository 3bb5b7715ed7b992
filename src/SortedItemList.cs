using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

/// <summary>
/// Implements a simple list that sorts the data when new items are added
/// </summary>
internal sealed partial class SortedItemList : IList<BindingTarget>
{
    /// <summary>
    /// The comparer used to sort the list
    /// </summary>
    readonly IComparer<BindingTarget> comparer;

    /// <summary>
    /// The inner list
    /// </summary>
    readonly List<BindingTarget> items = new List<BindingTarget>();

    /// <summary>
    /// A list sorted by the members' field indexes.
    /// </summary>
    public SortedItemList() : this(Comparer<BindingTarget>.Create((x, y) => x.Data().GetIndex().CompareTo(y.Data().GetIndex())))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SortedItemList"/> class.
    /// </summary>
    /// <param name="comparer">The comparer.</param>
    public SortedItemList(IComparer<BindingTarget> comparer)
    {
        // A null comparer makes List.Sort fall back to the default comparer for BindingTarget.
        this.comparer = comparer;
    }

    #region IList<BindingTarget> Members

    /// <summary>
    /// Gets the count of items in the list
    /// </summary>
    public int Count
    {
        get { return items.Count; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is read only.
    /// </summary>
    /// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
    public bool IsReadOnly
    {
        get { return false; }
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
    /// </returns>
    public IEnumerator<BindingTarget> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
    /// </returns>
    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Adds the specified item.
    /// </summary>
    /// <param name="item">The item.</param>
    public void Add(BindingTarget item)
    {
        items.Add(item);
        // Sorts the whole list again after each add, so the list stays ordered by the comparer; an
        // add costs a full sort rather than a single insert. List.Sort is not stable, so items the
        // comparer ranks equal may swap places.
        items.Sort(comparer);
    }

    /// <summary>
    /// Adds the specified items to list
    /// </summary>
    /// <param name="item">The items</param>
    public void AddRange(ICollection<BindingTarget> item)
    {
        items.AddRange(item);
        // One sort after the whole batch keeps the list ordered at the cost of a single sort.
        items.Sort(comparer);
    }

    /// <summary>
    /// Clears this list
    /// </summary>
    public void Clear()
    {
        items.Clear();
    }

    /// <summary>
    /// Gets a value indicating whether the given item is contained in this list
    /// </summary>
    /// <param name="item">The item</param>
    /// <returns>true if list contains item, false otherwise</returns>
    public bool Contains(BindingTarget item)
    {
        return items.Contains(item);
    }

    /// <summary>
    /// Copies the contents to a given vector
    /// </summary>
    /// <param name="array">The array</param>
    /// <param name="arrayIndex">Index of the array</param>
    public void CopyTo(BindingTarget[] array, int arrayIndex)
    {
        items.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Removes the given item
    /// </summary>
    /// <param name="item">The item to remove</param>
    /// <returns>true if removed, false otherwise</returns>
    public bool Remove(BindingTarget item)
    {
        return items.Remove(item);
    }

    /// <summary>
    /// Gets the index of the given item
    /// </summary>
    /// <param name="item">The item</param>
    /// <returns>The index</returns>
    public int IndexOf(BindingTarget item)
    {
        return items.IndexOf(item);
    }

    /// <summary>
    /// Inserts an item at specific index
    /// </summary>
    /// <param name="index">The index</param>
    /// <param name="item">The item</param>
    public void Insert(int index, BindingTarget item)
    {
        // Inserts at the given index without sorting, so the order kept by Add and AddRange can
        // break after this call.
        items.Insert(index, item);
    }

    /// <summary>
    /// Removes the item at a specific index
    /// </summary>
    /// <param name="index">The index</param>
    public void RemoveAt(int index)
    {
        items.RemoveAt(index);
    }

    /// <summary>
    /// Provides array based indexing
    /// </summary>
    /// <param name="index">The index</param>
    /// <returns>The item at a given index</returns>
    public BindingTarget this[int index]
    {
        get
        {
            return items[index];
        }
        set
        {
            // Replaces in place without sorting; the new item may sit out of comparer order.
            items[index] = value;
        }
    }

    /// <summary>
    /// Finds the item bound to the member named by an expression
    /// </summary>
    /// <typeparam name="T">The type to search</typeparam>
    /// <param name="expr">The expression</param>
    /// <returns>The matching item</returns>
    public BindingTarget FindBy<T>(Expression<Func<T, object>> expr)
    {
        MemberInfo m = ArrayFactory.GetMemberInfo<T, object>(expr);
        return FindByMember(m);
    }

    /// <summary>
    /// Finds the item bound to the member specified in a given member info
    /// </summary>
    /// <param name="m">The member info</param>
    /// <returns>The matching item</returns>
    public BindingTarget FindByMember(MemberInfo m)
    {
        MemberMatcher matcher = new MemberMatcher();
        matcher.Member = m;
        // SingleOrDefault returns null when nothing matches and throws when more than one item
        // matches the member, so each member should be bound only once.
        return items.SingleOrDefault(matcher.Matches);
    }

    /// <summary>
    /// Adds the members of the specified map and of all its referenced maps
    /// </summary>
    /// <param name="map">The map</param>
    public void AddFrom(ClassMapBase map)
    {
        // Walks referenced maps recursively with no visited set, so maps that refer back to each
        // other never end and overflow the stack. Each call sorts again through AddRange.
        AddRange(map.MemberMaps());
        foreach (MemberBinder binder in map.ReferenceMaps())
        {
            AddFrom(binder.GetBinding().GetOwner());
        }
    }

    #endregion

    /// <summary>
    /// Holds the member searched for
    /// </summary>
    private sealed partial class MemberMatcher
    {
        public MemberInfo Member;

        public bool Matches(BindingTarget item)
        {
            return item.Data().GetMember() == Member;
        }
    }
}
