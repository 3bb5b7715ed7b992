/// <summary>
/// Which part of a text or box sits on its anchor point, top to bottom.
/// </summary>
internal enum VerticalAlign
{
    Top = -1,
    Middle = 0,
    Bottom = 1,
    Center = Middle,
    Auto = Top
}
