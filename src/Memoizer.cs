using System;
using System.Collections.Concurrent;

/// <summary>
/// A cache that computes each key's value once, on first request, and is safe to share between
/// threads.
/// </summary>
internal sealed class Memoizer<TKey, TValue>
{
    private readonly ConcurrentDictionary<TKey, TValue> values = new ConcurrentDictionary<TKey, TValue>();

    private readonly Func<TKey, TValue> creator;

    public Memoizer(Func<TKey, TValue> creator)
    {
        Guard.RequireNotNull(creator, nameof(creator));
        this.creator = creator;
    }

    public TValue GetOrCreate(TKey key)
    {
        return values.GetOrAdd(key, creator);
    }
}
