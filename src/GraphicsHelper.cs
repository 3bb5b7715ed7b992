using System;
using System.Drawing;

/// <summary>
/// Conversions from the chart's colour and rectangle types to GDI+ ones.
/// </summary>
internal static class GraphicsHelper
{
    public static Color ToGdiColor(ArgbColor color)
    {
        return Color.FromArgb(color.GetAlpha(), color.GetRed(), color.GetGreen(), color.GetBlue());
    }

    /// <summary>
    /// A new solid brush of the colour; the caller owns it.
    /// </summary>
    public static Brush ToGdiBrush(ArgbColor color)
    {
        return new SolidBrush(ToGdiColor(color));
    }

    /// <summary>
    /// The rectangle in GDI+ space, where Bounds.Bottom() is the top edge. Aliased rounds the
    /// edges to whole pixels.
    /// </summary>
    public static RectangleF ToGdiRectangleF(Bounds bounds, bool aliased)
    {
        if (aliased)
        {
            double left = Math.Round(bounds.Left());
            double top = Math.Round(bounds.Bottom());
            return new RectangleF((float)left, (float)top, (float)(Math.Round(bounds.Right()) - left), (float)(Math.Round(bounds.Top()) - top));
        }
        return new RectangleF((float)bounds.Left(), (float)bounds.Bottom(), (float)bounds.Width(), (float)bounds.Height());
    }
}
