/// <summary>
/// A BSON binary value: the bytes and their subtype byte.
/// </summary>
internal sealed class BsonBinary : BoundValue
{
    private readonly byte binaryType;

    public BsonBinary(byte[] value, byte binaryType) : base(value, Descriptor.Binary)
    {
        this.binaryType = binaryType;
    }

    public byte GetBinaryType()
    {
        return binaryType;
    }
}
