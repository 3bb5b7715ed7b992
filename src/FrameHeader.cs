/// <summary>
/// A frame's header as FrameFactory builds it: the command, the payload and the flag word.
/// </summary>
internal sealed class FrameHeader
{
    internal readonly Cipher Command;

    internal readonly byte[] Payload;

    internal readonly ushort Flags;

    public FrameHeader(Cipher command, byte[] payload, ushort flags)
    {
        this.Command = command;
        this.Payload = payload;
        this.Flags = flags;
    }
}
