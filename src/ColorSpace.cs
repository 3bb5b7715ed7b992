/// <summary>
/// Colour space of a PDF image.
/// </summary>
internal enum ColorSpace
{
    DeviceRGB
}
