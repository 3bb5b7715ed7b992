/// <summary>
/// Edge of the plot area an axis is drawn along; None for axes that have no edge (polar, colour).
/// </summary>
internal enum AxisPosition
{
    None,
    Left,
    Top,
    Right,
    Bottom
}
