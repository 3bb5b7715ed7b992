/*
 * Keeps two separate caches that are built lazily with double-checked initialization. The first is
 * a fixed set of slots whose byte payloads are copied in and out by key, replacing the slot with
 * the oldest access time first. The second is a table of byte blocks held only through weak
 * references. Slot work is serialized on syncRoot and block work on blockLock. Store and PutBlock
 * initialize on first use, while TryGetSlot and TryGetBlock report a miss until then. A small ring
 * of strong references keeps recently used blocks reachable, and dead weak entries are swept once
 * the table reaches a moving threshold.
 */
using System;
using System.Collections.Generic;
using System.Threading;

internal sealed partial class BlockCache
{
    private readonly object syncRoot = new object();
    private CacheSlot[] slots;
    /// <summary>
    /// Maps a key to the slot holding it. An evicted key's entry is set to null rather than
    /// removed, and those null entries are swept later in bulk.
    /// </summary>
    private Dictionary<int, CacheSlot> index;
    private bool initialized;
    private RenderSettings settings;
    /// <summary>
    /// Blocks are held only weakly, so an entry can outlive its block; readers treat a collected
    /// target as a miss.
    /// </summary>
    private Dictionary<int, WeakReference> blocks;
    private object blockLock;
    /// <summary>
    /// Table size at which adding the next new block triggers a sweep of dead references; it is
    /// recalculated after each sweep.
    /// </summary>
    private int pruneThreshold;
    /// <summary>
    /// Ring of strong references that keeps the most recently stored or read blocks from being
    /// collected; its size comes from settings.GetPrecision().
    /// </summary>
    private object[] keepAlive;
    private int keepAliveIndex;

    public BlockCache(RenderSettings settings)
    {
        this.settings = settings;
    }

    private void EnsureInitialized()
    {
        // The fast path reads the flag without locking. The Volatile.Write at the end publishes
        // the fully built fields before the flag turns true, so a thread that sees true also sees
        // them.
        if (Volatile.Read(ref initialized))
        {
            return;
        }

        lock (syncRoot)
        {
            // Checked again under the lock because another thread may have finished initialization
            // while this one waited.
            if (Volatile.Read(ref initialized))
            {
                return;
            }

            // The slot count comes from settings.GetCornerRadius(), and every slot is created up
            // front so the eviction scan never meets null.
            slots = new CacheSlot[settings.GetCornerRadius()];
            for (int i = 0; i < settings.GetCornerRadius(); i++)
            {
                slots[i] = new CacheSlot();
            }

            index = new Dictionary<int, CacheSlot>();
            blocks = new Dictionary<int, WeakReference>();
            blockLock = new object();
            pruneThreshold = settings.GetTickCount();
            keepAlive = new object[settings.GetPrecision()];
            Volatile.Write(ref initialized, true);
        }
    }

    /// <summary>
    /// Copies slot's payload into the cache, or only refreshes the cached entry's LastAccess from
    /// slot when its key is already present. Eviction picks the slot with the smallest LastAccess,
    /// and on ties the first such slot wins.
    /// </summary>
    public void Store(CacheSlot slot)
    {
        EnsureInitialized();
        lock (syncRoot)
        {
            CacheSlot existing;
            if (index.TryGetValue(slot.Key, out existing) && existing != null)
            {
                existing.LastAccess = slot.LastAccess;
                return;
            }

            int oldest = 0;
            DateTime oldestTime = slots[0].LastAccess;
            for (int i = 1; i < settings.GetCornerRadius(); i++)
            {
                if (slots[i].LastAccess < oldestTime)
                {
                    oldest = i;
                    oldestTime = slots[i].LastAccess;
                }
            }

            CacheSlot target = slots[oldest];
            // A slot with no buffer gets one sized by GetMaxChannel(). Otherwise its previous
            // key's index entry is nulled so later lookups for that key miss.
            if (target.Data == null)
            {
                target.Data = new byte[settings.GetMaxChannel()];
            }
            else
            {
                index[target.Key] = null;
            }

            CopySlot(slot, target);
            index[target.Key] = target;

            // Null entries pile up with each eviction, so they are swept once the index holds more
            // than twice the slot count, for example more than 8 entries with 4 slots.
            if (index.Count > settings.GetCornerRadius() * 2)
            {
                RemoveEmptyEntries();
            }
        }
    }

    private void RemoveEmptyEntries()
    {
        // Keys are collected first because removing from a Dictionary while enumerating it throws.
        var emptyKeys = new List<int>();
        foreach (KeyValuePair<int, CacheSlot> entry in index)
        {
            if (entry.Value == null)
            {
                emptyKeys.Add(entry.Key);
            }
        }

        foreach (int key in emptyKeys)
        {
            index.Remove(key);
        }
    }

    /// <summary>
    /// Returns false without locking until Store or PutBlock has initialized the cache. On a hit
    /// the cached bytes are copied into the caller's slot, whose Data must already hold
    /// GetMaxChannel() bytes.
    /// </summary>
    public bool TryGetSlot(int key, ref CacheSlot slot)
    {
        if (!Volatile.Read(ref initialized))
        {
            return false;
        }

        lock (syncRoot)
        {
            CacheSlot cached;
            if (index.TryGetValue(key, out cached) && cached != null)
            {
                CopySlot(cached, slot);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Also stamps source with the current UTC time. A read through TryGetSlot therefore refreshes
    /// the cached slot's age, and Store stamps the incoming slot before copying it. Exactly
    /// GetMaxChannel() bytes are copied whatever Length says.
    /// </summary>
    private void CopySlot(CacheSlot source, CacheSlot target)
    {
        source.LastAccess = DateTime.UtcNow;
        target.Key = source.Key;
        target.Length = source.Length;
        target.LastAccess = source.LastAccess;
        Buffer.BlockCopy(source.Data, 0, target.Data, 0, settings.GetMaxChannel());
    }

    /// <summary>
    /// Skips items already in the ring; otherwise it writes at keepAliveIndex and wraps around, so
    /// with a ring of 3 the fourth new item replaces the first.
    /// </summary>
    private void KeepAlive(object item)
    {
        for (int i = 0; i < keepAlive.Length; i++)
        {
            if (keepAlive[i] == item)
            {
                return;
            }
        }

        keepAlive[keepAliveIndex] = item;
        keepAliveIndex++;
        if (keepAliveIndex == keepAlive.Length)
        {
            keepAliveIndex = 0;
        }
    }

    /// <summary>
    /// Runs only once the table has reached pruneThreshold. It keeps the live references and sets
    /// the next threshold to twice the survivors, but at least 10: 7 survivors give 14, and 3 give
    /// 10.
    /// </summary>
    private void PruneDeadReferences()
    {
        if (blocks.Count < pruneThreshold)
        {
            return;
        }

        var alive = new Dictionary<int, WeakReference>();
        foreach (KeyValuePair<int, WeakReference> entry in blocks)
        {
            if (entry.Value.IsAlive)
            {
                alive.Add(entry.Key, entry.Value);
            }
        }

        blocks = alive;
        pruneThreshold = Math.Max(alive.Count * 2, 10);
    }

    /// <summary>
    /// Keeps a private copy of count bytes from buffer at offset under key. A live block is
    /// replaced only by a larger one, so an equal or smaller put leaves its bytes and partial flag
    /// unchanged. A sweep runs only before a new entry is added.
    /// </summary>
    public void PutBlock(int key, byte[] buffer, int offset, int count, bool partial)
    {
        EnsureInitialized();
        lock (blockLock)
        {
            CacheBlock block = null;
            WeakReference reference;
            if (blocks.TryGetValue(key, out reference))
            {
                block = reference.Target as CacheBlock;
            }

            if (block != null)
            {
                if (block.data.Length < count)
                {
                    block.Update(buffer, offset, count, partial);
                }
            }
            else
            {
                PruneDeadReferences();
                block = new CacheBlock(buffer, offset, count, partial);
                blocks[key] = new WeakReference(block);
            }

            KeepAlive(block);
        }
    }

    /// <summary>
    /// Copies from the start of the cached block into buffer at offset. With a 100-byte block,
    /// asking for 40 reads 40, and asking for 150 reads 100 if the block was stored as partial and
    /// fails otherwise.
    /// </summary>
    public bool TryGetBlock(int key, byte[] buffer, int offset, int count, out int read)
    {
        read = 0;
        if (!Volatile.Read(ref initialized))
        {
            return false;
        }

        lock (blockLock)
        {
            WeakReference reference;
            if (!blocks.TryGetValue(key, out reference))
            {
                return false;
            }

            var block = reference.Target as CacheBlock;
            if (block == null)
            {
                return false;
            }

            int available = block.data.Length;
            read = count;
            if (available < count)
            {
                if (!block.partial)
                {
                    return false;
                }

                read = available;
            }

            Buffer.BlockCopy(block.data, 0, buffer, offset, read);
            KeepAlive(block);
            return true;
        }
    }

    private sealed partial class CacheBlock
    {
        public byte[] data;
        public bool partial;

        /// <summary>
        /// Delegates to Update so that construction and replacement copy the bytes the same way.
        /// </summary>
        public CacheBlock(byte[] buffer, int offset, int count, bool isPartial)
        {
            Update(buffer, offset, count, isPartial);
        }

        /// <summary>
        /// Keeps its own copy of the count bytes from offset on.
        /// </summary>
        public void Update(byte[] buffer, int offset, int count, bool isPartial)
        {
            data = new byte[count];
            Buffer.BlockCopy(buffer, offset, data, 0, count);
            partial = isPartial;
        }
    }
}
