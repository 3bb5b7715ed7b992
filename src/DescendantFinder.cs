/*
 * Starting at each current node, steps from node to node with FindNearestAncestor until it returns
 * null. Along the way it returns the value of each named node whose name equals the pattern. With
 * no pattern, it also returns the starting node and every node reached that is not a named node.
 */
using System.Collections.Generic;

internal sealed partial class DescendantFinder : ChartComponent
{
    private readonly string pattern;

    /// <summary>
    /// A null pattern selects every node below the current ones.
    /// </summary>
    public DescendantFinder(string pattern)
    {
        this.pattern = pattern;
    }

    public override IEnumerable<Node2> Filter(Node2 root, IEnumerable<Node2> current, bool errorWhenNoMatch)
    {
        return FindDescendants(current);
    }

    private IEnumerable<Node2> FindDescendants(IEnumerable<Node2> current)
    {
        foreach (Node2 root in current)
        {
            // With no pattern, the starting node itself is yielded before any node reached from
            // it.
            if (pattern == null)
            {
                yield return root;
            }

            Node2 value = root;
            while (true)
            {
                // container is null when the node isn't an ElementGroup, and the step call
                // receives that null.
                ElementGroup container = value as ElementGroup;
                value = FindNearestAncestor(root, container, value);
                if (value == null)
                {
                    break;
                }

                NamedNode property = value as NamedNode;
                if (property != null)
                {
                    // A named node is never yielded itself; on a match its value is. With a null
                    // pattern, only a named node whose name is also null matches.
                    if (property.GetName() == pattern)
                    {
                        yield return property.GetValue();
                    }
                }
                else if (pattern == null)
                {
                    yield return value;
                }
            }
        }
    }
}
