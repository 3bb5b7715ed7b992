/*
 * Renders a Document2 to an SVG string through TextLayout.ToSvg, using a screen Graphics wrapped
 * in an inactive GraphicsRenderer that is disposed before the Graphics.
 */
using System;

static class TextRenderer2
{
    public static string RenderText(this Document2 phrase, double x, double y, bool nonbreaking)
    {
        string str;

        using (var graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
        {
            var renderer = new GraphicsRenderer(graphics);
            renderer.SetActive(false);

            try
            {
                str = TextLayout.ToSvg(phrase, x, y, nonbreaking, renderer, false);
            }
            finally
            {
                renderer.Dispose();
            }
        }

        return str;
    }
}
