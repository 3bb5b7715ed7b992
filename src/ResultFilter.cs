using System.Collections;
using System.Collections.Generic;
using System.Globalization;

internal sealed partial class ResultFilter
{
    /// <summary>
    /// With a limit, yields each node's child at that index; without one, every item of each
    /// array. A node that has no such child is skipped, or throws when a match is required.
    /// </summary>
    private sealed class ResultFilterState : IEnumerable<Node2>
    {
        internal ResultFilter Owner;

        internal IEnumerable<Node2> Source;

        internal bool ErrorWhenNoMatch;

        public ResultFilterState(int state)
        {
        }

        public IEnumerator<Node2> GetEnumerator()
        {
            foreach (Node2 node in Source)
            {
                int? index = Owner.GetLimit();
                if (index.HasValue)
                {
                    Node2 item = GetIndexedItem(node, ErrorWhenNoMatch, index.Value);
                    if (item != null)
                    {
                        yield return item;
                    }
                }
                else if (node is ArrayNode || node is IKeyedList)
                {
                    foreach (Node2 item in node)
                    {
                        yield return item;
                    }
                }
                else if (ErrorWhenNoMatch)
                {
                    throw new ProxyException(MessageFormatter.FormatWith("Index * not valid on {0}.", CultureInfo.InvariantCulture, node.GetType().Name));
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
