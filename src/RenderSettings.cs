/// <summary>
/// Sizes of a block cache (BlockCache, one per settings object in HandlerCache): the count of slots
/// in its ring (GetCornerRadius), the block count at which its weak block map is first pruned
/// (GetTickCount), the length of its keep-alive ring (GetPrecision) and the bytes of one block
/// (GetMaxChannel, which StreamDecryptor sets to the cipher's block size).
/// </summary>
internal sealed class RenderSettings
{
    private readonly int cornerRadius = 16;

    private readonly int tickCount = 10;

    private readonly int precision = 16;

    private int maxChannel = 4096;

    public int GetCornerRadius()
    {
        return this.cornerRadius;
    }

    public int GetTickCount()
    {
        return this.tickCount;
    }

    public int GetPrecision()
    {
        return this.precision;
    }

    public int GetMaxChannel()
    {
        return this.maxChannel;
    }

    public void SetMaxChannel(int value)
    {
        this.maxChannel = value;
    }
}
