using System.Collections.Generic;

/// <summary>
/// A node that holds other nodes: an object's properties, an array's items or a property's value.
/// Adding a node sets its parent.
/// </summary>
internal abstract class ElementGroup : Node2
{
    private readonly List<Node2> children = new List<Node2>();

    public int Count => children.Count;

    public override bool HasChildren()
    {
        return children.Count > 0;
    }

    public override Node2 FirstChild()
    {
        return children.Count > 0 ? children[0] : null;
    }

    public override Node2 LastChild()
    {
        return children.Count > 0 ? children[children.Count - 1] : null;
    }

    internal override IEnumerable<Node2> Children()
    {
        return children;
    }

    internal int IndexOf(Node2 child)
    {
        return children.IndexOf(child);
    }

    internal Node2 ChildAt(int index)
    {
        return children[index];
    }

    internal Node2 ChildAfter(Node2 child)
    {
        int index = children.IndexOf(child);
        return index >= 0 && index + 1 < children.Count ? children[index + 1] : null;
    }

    /// <summary>
    /// A node that already has a parent is copied, so one node never stands in two places.
    /// </summary>
    internal void AddChild(Node2 child)
    {
        if (child.Parent() != null)
        {
            child = child.Clone();
        }
        child.SetParent(this);
        children.Add(child);
    }

    internal void SetChild(int index, Node2 child)
    {
        if (child.Parent() != null)
        {
            child = child.Clone();
        }
        children[index].SetParent(null);
        child.SetParent(this);
        children[index] = child;
    }

    protected T CloneChildrenInto<T>(T copy) where T : ElementGroup
    {
        foreach (Node2 child in children)
        {
            copy.AddChild(child.Clone());
        }
        return copy;
    }
}
