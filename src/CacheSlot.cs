using System;

/// <summary>
/// One slot of BlockCache's ring: the key it holds, the length of its data, when it was last used
/// and its bytes (the settings' block size).
/// </summary>
internal sealed class CacheSlot
{
    public int Key;

    public int Length;

    public DateTime LastAccess;

    public byte[] Data;
}
