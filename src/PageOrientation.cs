/// <summary>
/// Orientation of a PDF page.
/// </summary>
internal enum PageOrientation
{
    Portrait,
    Landscape
}
