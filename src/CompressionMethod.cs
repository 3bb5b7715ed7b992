/// <summary>
/// Compression method of a PNG image header.
/// </summary>
internal enum CompressionMethod : byte
{
    Deflate = 0
}
