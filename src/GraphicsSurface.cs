/*
 * Hands a GraphicsRenderer built on a screen Graphics to the inherited Transform at construction,
 * and Dispose releases both the Graphics and the renderer.
 */
using System;
using System.Drawing;

internal sealed class GraphicsSurface : TextLayout, IDisposable
{
    private Graphics screenGraphics;
    private GraphicsRenderer renderer;
    public GraphicsSurface()
    {
        screenGraphics = Graphics.FromHwnd(IntPtr.Zero);
        renderer = new GraphicsRenderer(screenGraphics);
        Transform(renderer);
    }
    public void Dispose()
    {
        screenGraphics.Dispose();
        renderer.Dispose();
    }
}
