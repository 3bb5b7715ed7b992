/// <summary>
/// A source of bits, least significant bit of each byte first, for the inflater.
/// </summary>
internal abstract class InputBuffer
{
    /// <summary>The next bit, or -1 at the end.</summary>
    public abstract int ReadBit();

    /// <summary>The next bit; throws at the end.</summary>
    public abstract int ReadRequiredBit();

    /// <summary>Position of the next bit within the current byte, 0..7.</summary>
    public abstract int BitOffset();

    /// <summary>Drops the rest of the current byte and reads a whole byte, or -1 at the end.</summary>
    public abstract int ReadNextByte();

    public abstract void Close();
}
