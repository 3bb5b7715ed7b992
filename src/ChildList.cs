using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A BSON array: values whose element names are their indexes.
/// </summary>
internal sealed class ChildList : TreeNode2, IEnumerable<TreeNode2>
{
    private readonly List<TreeNode2> items = new List<TreeNode2>();

    public void Add(TreeNode2 value)
    {
        items.Add(value);
        value.SetParent(this);
    }

    public override Descriptor Kind()
    {
        return Descriptor.Array;
    }

    public IEnumerator<TreeNode2> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
