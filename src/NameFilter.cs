using System.Collections;
using System.Collections.Generic;
using System.Globalization;

internal sealed partial class NameFilter
{
    /// <summary>
    /// Yields the listed properties of each object node, in the order of the names. A missing
    /// property, or a node that is not an object, is skipped or throws when a match is required.
    /// </summary>
    private sealed class NameFilterState : IEnumerable<Node2>
    {
        internal NameFilter Owner;

        internal IEnumerable<Node2> Source;

        internal bool ErrorWhenNoMatch;

        public NameFilterState(int state)
        {
        }

        public IEnumerator<Node2> GetEnumerator()
        {
            foreach (Node2 node in Source)
            {
                ObjectNode objectNode = node as ObjectNode;
                if (objectNode != null)
                {
                    foreach (string name in Owner.Names)
                    {
                        Node2 value = objectNode[name];
                        if (value != null)
                        {
                            yield return value;
                        }
                        else if (ErrorWhenNoMatch)
                        {
                            throw new ProxyException(MessageFormatter.FormatWith("Property '{0}' does not exist on {1}.", CultureInfo.InvariantCulture, name, node.GetType().Name));
                        }
                    }
                }
                else if (ErrorWhenNoMatch)
                {
                    throw new ProxyException(MessageFormatter.FormatWith("Properties '{0}' not valid on {1}.", CultureInfo.InvariantCulture, string.Join("', '", Owner.Names), node.GetType().Name));
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
