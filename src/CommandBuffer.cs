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
    /// Four bytes in machine order, the order BinaryStreamReader.ReadSingle reads them in.
    /// </summary>
    public float WriteSingle(float value)
    {
        WriteBytes(BitConverter.GetBytes(value));
        return value;
    }
}
