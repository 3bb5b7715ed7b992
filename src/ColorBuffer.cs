/// <summary>
/// A growable store of bytes (SecureCharBuffer, or DefaultProvider where a secure string fails),
/// as ProviderFactory creates and checks it.
/// </summary>
internal interface ColorBuffer
{
    int Length { get; }

    void ReadByteAt(int index, out byte value);

    void WriteByteAt(int index, ref byte value);

    void Clear();
}
