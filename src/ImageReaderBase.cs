/// <summary>
/// Reads an image file's bytes: its size and resolution, or its pixels indexed [x, y].
/// </summary>
internal interface ImageReaderBase
{
    ReadingSet GetImageInfo(byte[] bytes);

    ArgbColor[,] Decode(byte[] bytes);
}
