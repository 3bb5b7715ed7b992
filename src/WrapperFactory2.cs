/// <summary>
/// Each call builds a new CaptionBar from the given panel settings.
/// </summary>
internal sealed class WrapperFactory2 : DockingComponents.IShapeFactory
{
    public ShapeResult CreateShape(ChartPanel settings)
    {
        return new CaptionBar(settings);
    }
}
