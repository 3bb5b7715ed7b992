/// <summary>
/// Looks a value up on a colour scale.
/// </summary>
internal static class ColorMapper
{
    public static ArgbColor Map(IRenderable palette, double value)
    {
        return palette.ItemAt(palette.IndexOf(value));
    }
}
