/*
 * Integer geometry helpers on System.Drawing.Rectangle: overlap tests against a second rectangle
 * given as position and size, clamping a point into the rectangle, and its centre.
 */
using System.Drawing;

internal static class RectangleExtensions2
{
    public static bool Overlaps(this Rectangle rect, int x, int y, int width, int height)
    {
        // Strict comparisons mean rectangles that only share an edge do not overlap: a rect at X 0
        // with width 10 and x 10 give no overlap.
        return x < rect.X + rect.Width
            && rect.X < x + width
            && y < rect.Y + rect.Height
            && rect.Y < y + height;
    }

    public static bool OverlapsUnsigned(this Rectangle rect, uint x, uint y, uint width, uint height)
    {
        // Comparing uint with int is evaluated in long, so a negative rect.X still compares
        // correctly against unsigned coordinates.
        return x < rect.X + rect.Width
            && rect.X < x + width
            && y < rect.Y + rect.Height
            && rect.Y < y + height;
    }

    public static Point ClampPoint(this Rectangle rect, int x, int y)
    {
        // Right and Bottom are exclusive edges of a Rectangle, but the clamp allows them, so a
        // result can lie on Right or Bottom.
        if (x < rect.Left)
        {
            x = rect.Left;
        }

        if (x > rect.Right)
        {
            x = rect.Right;
        }

        if (y < rect.Top)
        {
            y = rect.Top;
        }

        if (y > rect.Bottom)
        {
            y = rect.Bottom;
        }

        return new Point(x, y);
    }

    public static Point GetCenter(this Rectangle rect)
    {
        // Integer division truncates: Left 0 with width 5 gives centre x 2.
        return new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
    }
}
