/// <summary>
/// An item of a column series: a value, in the category of its index (or of its position when the
/// index is -1).
/// </summary>
internal class ChartSeries6 : DataPoint2
{
    public ChartSeries6(double value, int categoryIndex = -1)
    {
        SetOpacity(value);
        Index = categoryIndex;
    }
}
