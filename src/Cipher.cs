/// <summary>
/// The command code a FrameFactory puts into the frame headers it builds.
/// </summary>
internal enum Cipher
{
}
