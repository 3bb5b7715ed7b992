/// <summary>
/// How FrameFactory sets a frame's flag word: OnBytes keeps it as given, any other mode inverts it.
/// </summary>
internal enum FrameFlagMode
{
    OnBytes,
}
