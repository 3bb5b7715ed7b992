/// <summary>
/// The kind of a straight reference line: y = slope * x + offset, or horizontal, or vertical.
/// </summary>
internal enum LineMode
{
    LinearEquation,
    Horizontal,
    Vertical
}
