/// <summary>
/// A chart element that can tell when its settings change: the hash combines the values of its
/// public properties, so a renderer caches what it built from the element until the hash moves.
/// </summary>
internal interface IChartOwner
{
    int GetPropertyCount();
}
