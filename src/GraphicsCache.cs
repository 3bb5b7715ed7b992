/*
 * Caches GDI+ brushes by ARGB color and pens by ARGB color plus width. Each is created on first
 * request, and the same instance is handed back afterwards. CleanUp disposes everything cached and
 * empties both dictionaries, so callers should neither dispose returned objects nor use them after
 * CleanUp.
 */
using System.Collections.Generic;
using System.Drawing;

internal sealed class GraphicsCache : IPaintingService
{
    private IDictionary<KeyValuePair<int, int>, Pen> pens = new Dictionary<KeyValuePair<int, int>, Pen>();
    private IDictionary<int, SolidBrush> brushes = new Dictionary<int, SolidBrush>();

    public GraphicsCache()
    {
    }

    public SolidBrush GetBrush(Color color)
    {
        // Keying by ToArgb lets named and unnamed colors with equal components share one brush.
        int key = color.ToArgb();
        if (brushes.ContainsKey(key))
        {
            return brushes[key];
        }
        SolidBrush brush = new SolidBrush(color);
        brushes.Add(key, brush);
        return brush;
    }

    public Pen GetPen(Color color, int width)
    {
        KeyValuePair<int, int> key = new KeyValuePair<int, int>(color.ToArgb(), width);
        if (pens.ContainsKey(key))
        {
            return pens[key];
        }
        Pen pen = new Pen(color, width);
        pens.Add(key, pen);
        return pen;
    }

    public void CleanUp()
    {
        foreach (KeyValuePair<KeyValuePair<int, int>, Pen> entry in pens)
        {
            entry.Value.Dispose();
        }
        pens.Clear();
        foreach (KeyValuePair<int, SolidBrush> entry in brushes)
        {
            entry.Value.Dispose();
        }
        brushes.Clear();
    }
}
