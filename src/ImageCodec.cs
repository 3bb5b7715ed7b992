/// <summary>
/// Encodes pixels, or palette indices with their palette, into the bytes of an image file.
/// Pixels are indexed [x, y].
/// </summary>
internal interface ImageCodec
{
    byte[] ToBitmapBytes(ArgbColor[,] pixels);

    byte[] ToPaletteBitmapBytes(byte[,] indices, ArgbColor[] palette);
}
