/// <summary>
/// Holds a 16-bit index and an 8-bit level through plain getters and setters. Both start at zero,
/// and nothing is validated.
/// </summary>
internal sealed class ChannelState
{
    private ushort index;

    private byte level;

    public ushort GetIndex()
    {
        return this.index;
    }

    public void SetIndex(ushort A_0)
    {
        index = A_0;
    }

    public byte GetLevel()
    {
        return this.level;
    }

    public void SetLevel(byte A_0)
    {
        level = A_0;
    }
}
