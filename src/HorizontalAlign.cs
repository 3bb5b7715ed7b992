/// <summary>
/// Which part of a text or box sits on its anchor point, left to right.
/// </summary>
internal enum HorizontalAlign
{
    Left = -1,
    Center = 0,
    Right = 1
}
