/*
 * Filters a query step by walking the children of each current node and yielding, lazily and in
 * source order, those the matcher accepts against the query root. Nothing runs until the result is
 * enumerated.
 */
using System.Collections.Generic;

internal sealed partial class MatchingItemSource : ChartComponent
{
    private readonly NodeProvider itemMatcher;

    public MatchingItemSource(NodeProvider itemMatcher)
    {
        this.itemMatcher = itemMatcher;
    }

    /// <summary>
    /// The condition is tested with the query's root as its root.
    /// </summary>
    public override IEnumerable<Node2> Filter(Node2 root, IEnumerable<Node2> current, bool errorWhenNoMatch)
    {
        return GetMatchingItems(current, root);
    }

    private IEnumerable<Node2> GetMatchingItems(IEnumerable<Node2> nodes, object criteria)
    {
        foreach (Node2 node in nodes)
        {
            foreach (Node2 item in node)
            {
                // The root travels as object and is cast back to a node for each comparison.
                if (itemMatcher.Matches((Node2)criteria, item))
                {
                    yield return item;
                }
            }
        }
    }
}
