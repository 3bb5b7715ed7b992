/// <summary>
/// How a heat map is drawn: as one stretched image or as one rectangle per cell.
/// </summary>
internal enum RenderMethod
{
    Bitmap,
    Rectangles
}
