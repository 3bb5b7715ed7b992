/// <summary>
/// Width and height of a text or box, in screen units.
/// </summary>
internal struct LabelStyle
{
    public static readonly LabelStyle Empty = new LabelStyle(0, 0);

    private readonly double width;
    private readonly double height;

    public LabelStyle(double width, double height)
    {
        this.width = width;
        this.height = height;
    }

    public double Width()
    {
        return width;
    }

    public double Height()
    {
        return height;
    }
}
