/// <summary>
/// What the boot loader (ReadOnlyItem, product id 32) answers to a firmware block: send the next
/// block, or the transfer failed or was given up.
/// </summary>
internal enum FrameKind
{
    NextBlock = 1,
    Error = 2,
    Abort = 3,
}
