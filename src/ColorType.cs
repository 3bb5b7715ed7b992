/// <summary>
/// Colour type of a PNG image header.
/// </summary>
internal enum ColorType : byte
{
    TrueColorWithAlpha = 6
}
