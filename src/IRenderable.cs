/// <summary>
/// A colour scale (the colour axis): a value maps to a palette index, and the index to a colour.
/// </summary>
internal interface IRenderable : IChartOwner
{
    int IndexOf(double value);

    ArgbColor ItemAt(int index);
}
