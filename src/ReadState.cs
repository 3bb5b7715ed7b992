/// <summary>
/// Where PacketReader stands in a length-prefixed packet: the 4-byte length, the body, and then the
/// body complete, its type to be read by the consumer.
/// </summary>
public enum ReadState
{
    ReadPacketLength,
    ReadBody,
    ReadTypeLength
}
