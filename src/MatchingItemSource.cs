using System.Collections.Generic;

internal sealed partial class MatchingItemSource : ChartComponent
{
    /// <summary>
    /// This runs lazily. Only the children of each node are tested, never the nodes themselves.
    /// </summary>
    private IEnumerable<Node2> GetMatchingItems(IEnumerable<Node2> nodes, object criteria)
    {
        foreach (Node2 node in nodes)
        {
            foreach (Node2 item in node)
            {
                if (itemMatcher.IsMatch(criteria, item))
                {
                    yield return item;
                }
            }
        }
    }
}
