/*
 * Base for query steps that choose nodes from a tree. Subclasses implement Filter. Two shared
 * helpers support them: one looks up a child by index on ArrayNode or IKeyedList nodes, and the
 * other steps to the next node of a pre-order walk that stays inside a root.
 */
using System;
using System.Collections.Generic;

internal abstract class ChartComponent
{
    /// <summary>
    /// The nodes this step of a query selects from the current ones.
    /// </summary>
    public abstract IEnumerable<Node2> Filter(Node2 root, IEnumerable<Node2> current, bool errorWhenNoMatch);

    /// <summary>
    /// Both node kinds are read by position. An index at or past Count, or a node of any other
    /// type, gives null, or a ProxyException when throwIfMissing is true.
    /// </summary>
    protected static Node2 GetIndexedItem(Node2 node, bool throwIfMissing, int index)
    {
        if (node is ArrayNode children)
        {
            if (children.Count <= index)
            {
                if (throwIfMissing)
                {
                    throw new ProxyException(FormattableString.Invariant($"Missing child #{index}"));
                }

                return null;
            }

            return children[index];
        }

        if (!(node is IKeyedList namedChildren))
        {
            if (throwIfMissing)
            {
                throw new ProxyException(FormattableString.Invariant($"Missing child named {index} in blob type {node.GetType().Name}"));
            }

            return null;
        }

        if (namedChildren.Count <= index)
        {
            if (throwIfMissing)
            {
                throw new ProxyException(FormattableString.Invariant($"Missing child named {index}"));
            }

            return null;
        }

        return namedChildren[index];
    }

    /// <summary>
    /// Returns container's first child when it has one. Otherwise it climbs from current past every
    /// node that is its parent's last child and then takes the next sibling, giving null once root
    /// is reached. Expects current to lie under root, because Parent() is dereferenced on each step
    /// of the climb.
    /// </summary>
    protected static Node2 FindNearestAncestor(Node2 root, Node2 container, Node2 current)
    {
        if (container != null && container.HasChildren())
        {
            return container.FirstChild();
        }

        while (current != null && !ReferenceEquals(current, root) && ReferenceEquals(current, current.Parent().LastChild()))
        {
            current = current.Parent();
        }

        if (current is null || ReferenceEquals(current, root))
        {
            return null;
        }

        return current.NextSibling();
    }
}
