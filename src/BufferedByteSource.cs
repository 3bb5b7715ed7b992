/// <summary>
/// A StreamBase that holds its bytes in one buffer, so BinaryStreamReader2 decodes from that buffer
/// in place: Advance claims up to count bytes from GetOffset on and returns how many it claimed
/// (0 at the end), and ReadInt32 assembles a value in the reader's own byte order.
/// </summary>
internal abstract class BufferedByteSource : StreamBase
{
    public abstract byte[] GetBuffer();

    public abstract int GetOffset();

    public abstract int Advance(int count);

    public abstract int ReadInt32();
}
