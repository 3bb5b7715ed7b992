using System.Collections.Generic;

internal static class QueryEvaluator
{
    /// <summary>
    /// Runs the filters in order, each over what the one before it found, starting from current.
    /// </summary>
    public static IEnumerable<Node2> Evaluate(List<ChartComponent> filters, Node2 root, Node2 current, bool errorWhenNoMatch)
    {
        IEnumerable<Node2> nodes = new[] { current };
        foreach (ChartComponent filter in filters)
        {
            nodes = filter.Filter(root, nodes, errorWhenNoMatch);
        }
        return nodes;
    }
}
