using System.Collections.Generic;

/// <summary>
/// A sequence of nodes that can be indexed as a whole: the index is applied to every node.
/// </summary>
internal interface INodeEnumerable<out T> : IEnumerable<T> where T : Node2
{
    INodeEnumerable<Node2> this[object key] { get; }
}
