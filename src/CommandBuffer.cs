using System;

/// <summary>
/// A command for a device: a BinaryPacketWriter whose first byte is the command code. Devices
/// frame a packet by its transfer, as BinaryStreamReader reads their replies, so a header length
/// of 0 writes no length prefix. The parameterless form writes a raw block with no command.
/// </summary>
internal sealed class CommandBuffer : BinaryPacketWriter
{
    public CommandBuffer(Enum command, short headerLength) : base(headerLength != 0)
    {
        WriteEnumAsByte(command);
    }

    public CommandBuffer() : base(false)
    {
    }

    /// <summary>
    /// Count bytes of data from offset on; a count of -1 takes the rest of the array.
    /// </summary>
    public void Write(byte[] data, int offset, int count)
    {
        byte[] bytes = new byte[count == -1 ? data.Length - offset : count];
        Buffer.BlockCopy(data, offset, bytes, 0, bytes.Length);
        WriteBytes(bytes);
    }

    /// <summary>
    /// Four bytes in machine order, the order BinaryStreamReader.ReadSingle reads them in.
    /// </summary>
    public float WriteSingle(float value)
    {
        WriteBytes(BitConverter.GetBytes(value));
        return value;
    }
}
