/// <summary>
/// Whether a heat map's corner coordinates are the centres of its edge cells or their outer edges.
/// </summary>
internal enum ScaleType
{
    Center,
    Edge
}
