/// <summary>
/// Encoding of an image's bytes.
/// </summary>
internal enum ImageFormat
{
    Unknown,
    Bmp,
    Png,
    Jpeg
}
