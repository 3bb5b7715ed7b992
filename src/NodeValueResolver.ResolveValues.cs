/*
 * Maps each current node to child values of object nodes: the one under Name, or every value when
 * Name is null. With errorWhenNoMatch false, a missing name or a non-object node is skipped. With
 * it true, either case throws a ProxyException whose message names the missing key, or the node's
 * type together with Name or a fallback text when Name is null. Results are yielded lazily, so an
 * error appears only when enumeration reaches that node, after earlier values were already
 * returned.
 */
using System.Collections.Generic;
using System.Globalization;

internal sealed partial class NodeValueResolver : ChartComponent
{
    private IEnumerable<Node2> ResolveValues(IEnumerable<Node2> current, bool errorWhenNoMatch)
    {
        foreach (Node2 node in current)
        {
            ObjectNode objectNode = node as ObjectNode;
            if (objectNode != null)
            {
                if (Name != null)
                {
                    Node2 value = objectNode[Name];
                    if (value != null)
                    {
                        yield return value;
                    }
                    else if (errorWhenNoMatch)
                    {
                        throw new ProxyException(MessageFormatter.FormatWith(StringTable.Lookup(1354074274), CultureInfo.InvariantCulture, Name));
                    }
                }
                else
                {
                    foreach (KeyValuePair<string, Node2> pair in objectNode)
                    {
                        yield return pair.Value;
                    }
                }
            }
            else if (errorWhenNoMatch)
            {
                throw new ProxyException(MessageFormatter.FormatWith(StringTable.Lookup(1354074226), CultureInfo.InvariantCulture, Name ?? StringTable.Lookup(1354047305), node.GetType().Name));
            }
        }
    }
}
