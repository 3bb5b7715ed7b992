/*
 * Wraps a sequence of nodes as a value type so that it can be enumerated, indexed by key into
 * another wrapped sequence, and compared. A default instance has a null sequence: enumeration then
 * uses Empty, indexing returns the empty wrapper, and the hash is 0. Two wrappers are equal when
 * object.Equals holds for their sequences.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal readonly struct EnumerableWrapper<T> : IEnumerable<T>, INodeEnumerable<T> where T : Node2
{
    public static readonly EnumerableWrapper<T> Empty = new EnumerableWrapper<T>(Enumerable.Empty<T>());

    private readonly IEnumerable<T> enumerable;

    public EnumerableWrapper(IEnumerable<T> enumerable)
    {
        Guard.RequireNotNull(enumerable, StringTable.Lookup(1354072729));
        this.enumerable = enumerable;
    }

    public IEnumerator<T> GetEnumerator()
    {
        // Needed for default(EnumerableWrapper<T>), which bypasses the constructor's null check.
        IEnumerable<T> source = enumerable ?? Empty;
        return source.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public INodeEnumerable<Node2> this[object key]
    {
        get
        {
            if (enumerable == null)
            {
                return EnumerableWrapper<Node2>.Empty;
            }
            return new EnumerableWrapper<Node2>(NodeExtensions.Values<T, Node2>(enumerable, key));
        }
    }

    public bool Equals(EnumerableWrapper<T> other)
    {
        // object.Equals accepts nulls, so two default wrappers compare equal.
        return object.Equals(enumerable, other.enumerable);
    }

    public override bool Equals(object obj)
    {
        if (obj is EnumerableWrapper<T> other)
        {
            return Equals(other);
        }
        return false;
    }

    public override int GetHashCode()
    {
        if (enumerable == null)
        {
            return 0;
        }
        return enumerable.GetHashCode();
    }
}
