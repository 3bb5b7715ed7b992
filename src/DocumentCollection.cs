using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A BSON document: named elements in the order they were added.
/// </summary>
internal sealed class DocumentCollection : TreeNode2, IEnumerable<DocumentItem>
{
    /// <summary>
    /// A list, not a dictionary: addition order is kept and duplicate names stay as separate
    /// elements.
    /// </summary>
    private readonly List<DocumentItem> items = new List<DocumentItem>();

    public void Add(string name, TreeNode2 value)
    {
        items.Add(new DocumentItem(new TypedValueWrapper(name, false), value));
        value.SetParent(this);
    }

    public override Descriptor Kind()
    {
        // Every document is of the object kind.
        return Descriptor.Object;
    }

    public IEnumerator<DocumentItem> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
