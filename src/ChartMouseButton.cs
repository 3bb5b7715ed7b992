/// <summary>
/// The mouse button of a chart mouse-down event (ItemHolder.Target): Kind1 left, Kind2 middle,
/// Kind3 right, Kind4 and Kind5 the first and second extra buttons.
/// </summary>
internal enum ChartMouseButton
{
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind4,
    Kind5
}
