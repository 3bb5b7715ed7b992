/// <summary>
/// What a Dimension's number measures: axis values, screen units, or a share of the whole view or
/// of the plot area.
/// </summary>
internal enum DimensionUnit
{
    Data,
    ScreenUnits,
    RelativeToViewport,
    RelativeToPlotArea
}
