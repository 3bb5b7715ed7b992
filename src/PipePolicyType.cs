/// <summary>
/// The WinUSB pipe policies ChannelHandle reads and sets, by their WinUSB numbers.
/// </summary>
public enum PipePolicyType : uint
{
    ShortPacketTerminate = 1,
    AutoClearStall = 2,
    PipeTransferTimeout = 3,
    IgnoreShortPackets = 4,
    AllowPartialReads = 5,
    AutoFlush = 6,
    RawIo = 7,
    MaximumTransferSize = 8
}
