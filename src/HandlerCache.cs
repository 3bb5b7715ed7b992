/*
 * Keeps one BlockCache per RenderSettings, creating it on first request and returning the same
 * instance afterwards. The dictionary itself is created lazily inside the lock. Every read and
 * insert happens under syncRoot, so concurrent callers asking for the same key get one shared
 * entry.
 */
using System;
using System.Collections.Generic;

internal sealed class HandlerCache
{
    private object syncRoot = new object();
    private Dictionary<RenderSettings, BlockCache> handlers;

    public HandlerCache()
    {
    }

    internal BlockCache GetEntry(RenderSettings context)
    {
        if (context == null)
        {
            throw new ArgumentNullException();
        }
        lock (syncRoot)
        {
            if (this.handlers == null)
            {
                this.handlers = new Dictionary<RenderSettings, BlockCache>();
            }
            BlockCache ret;
            // Keys are matched by RenderSettings' own equality, so equal settings share one
            // BlockCache.
            if (!handlers.TryGetValue(context, out ret))
            {
                ret = new BlockCache(context);
                handlers[context] = ret;
            }
            return ret;
        }
    }
}
