/*
 * Holds one mutable Color that is read and replaced through its accessor pair.
 */
using System.Drawing;

public sealed class GradientBrushInfo
{
    private Color color;

    public Color GetColor()
    {
        return color;
    }

    public void SetColor(Color value)
    {
        color = value;
    }
}
