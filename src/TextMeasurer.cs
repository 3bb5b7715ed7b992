using System;

/// <summary>
/// Geometry of rotated text boxes.
/// </summary>
internal static class TextMeasurer
{
    /// <summary>
    /// The axis-aligned box around a text box of the given size, placed on the origin by its
    /// alignment and turned about the origin by angle degrees.
    /// </summary>
    public static Bounds GetRotatedBounds(LabelStyle size, double angle, HorizontalAlign horizontal, VerticalAlign vertical)
    {
        double left = horizontal == HorizontalAlign.Left ? 0 : horizontal == HorizontalAlign.Center ? -size.Width() / 2 : -size.Width();
        double top = vertical == VerticalAlign.Top ? 0 : vertical == VerticalAlign.Middle ? -size.Height() / 2 : -size.Height();
        double radians = angle * Math.PI / 180;
        double cos = Math.Cos(radians);
        double sin = Math.Sin(radians);
        double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
        foreach (double x in new[] { left, left + size.Width() })
        {
            foreach (double y in new[] { top, top + size.Height() })
            {
                double rx = x * cos - y * sin;
                double ry = x * sin + y * cos;
                minX = Math.Min(minX, rx);
                maxX = Math.Max(maxX, rx);
                minY = Math.Min(minY, ry);
                maxY = Math.Max(maxY, ry);
            }
        }
        return Bounds.FromCorners(minX, minY, maxX, maxY);
    }
}
