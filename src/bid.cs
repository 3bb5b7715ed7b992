/// <summary>
/// The layer a chart annotation is drawn in (GeometryElement.GetShape). The model draws
/// annotations over the series.
/// </summary>
internal enum bid
{
    Rectangle
}
