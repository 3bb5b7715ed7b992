/// <summary>
/// Edge of the clip rectangle PolygonClipper clips against in one pass.
/// </summary>
internal enum ClipEdge
{
    Left,
    Right,
    Bottom,
    Top
}
