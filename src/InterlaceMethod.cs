/// <summary>
/// Interlace method of a PNG image header.
/// </summary>
internal enum InterlaceMethod : byte
{
    None = 0
}
