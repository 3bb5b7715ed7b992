/// <summary>
/// Point whose value goes through SetOpacity and whose Index defaults to -1.
/// </summary>
internal sealed class ScaledUnitValue : DataPoint2
{
    public ScaledUnitValue(double value, int unit = -1)
    {
        SetOpacity(value);
        Index = unit;
    }
}
