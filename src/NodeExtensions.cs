using System.Collections.Generic;

internal static class NodeExtensions
{
    /// <summary>
    /// For each node, its child values when key is null, else its child at key; missing children
    /// are skipped.
    /// </summary>
    public static IEnumerable<U> Values<T, U>(IEnumerable<T> source, object key) where T : Node2 where U : Node2
    {
        foreach (T node in source)
        {
            if (key == null)
            {
                foreach (Node2 child in node)
                {
                    Node2 value = child is NamedNode property ? property.GetValue() : child;
                    yield return (U)value;
                }
            }
            else
            {
                Node2 value = node[key];
                if (value != null)
                {
                    yield return (U)value;
                }
            }
        }
    }
}
