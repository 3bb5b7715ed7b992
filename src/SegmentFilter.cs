/// <summary>
/// Clips line segments to a rectangle (Cohen-Sutherland): each end gets a code of the sides it
/// lies beyond, and an end outside is moved to the crossing of the side until both are inside
/// or the segment is seen to miss the rectangle. Points on the border count as inside.
/// </summary>
internal sealed class SegmentFilter
{
    private const int Inside = 0;
    private const int LeftSide = 1;
    private const int RightSide = 2;
    private const int LowSide = 4;
    private const int HighSide = 8;

    private readonly double minX;
    private readonly double maxX;
    private readonly double minY;
    private readonly double maxY;

    public SegmentFilter(Bounds clip)
    {
        minX = clip.Left();
        maxX = clip.Right();
        minY = clip.Bottom();
        maxY = clip.Top();
    }

    public bool IsInside(Point2D point)
    {
        return Code(point.x, point.y) == Inside;
    }

    /// <summary>
    /// Moves the ends onto the rectangle; false (ends unchanged) when no part of the segment is
    /// inside.
    /// </summary>
    public bool ClipSegment(ref Point2D start, ref Point2D end)
    {
        double x0 = start.x, y0 = start.y, x1 = end.x, y1 = end.y;
        int code0 = Code(x0, y0);
        int code1 = Code(x1, y1);
        while (true)
        {
            if ((code0 | code1) == Inside)
            {
                start = new Point2D(x0, y0);
                end = new Point2D(x1, y1);
                return true;
            }
            if ((code0 & code1) != Inside)
            {
                return false;
            }
            int outside = code0 != Inside ? code0 : code1;
            double x, y;
            if ((outside & HighSide) != 0)
            {
                x = x0 + (x1 - x0) * (maxY - y0) / (y1 - y0);
                y = maxY;
            }
            else if ((outside & LowSide) != 0)
            {
                x = x0 + (x1 - x0) * (minY - y0) / (y1 - y0);
                y = minY;
            }
            else if ((outside & RightSide) != 0)
            {
                y = y0 + (y1 - y0) * (maxX - x0) / (x1 - x0);
                x = maxX;
            }
            else
            {
                y = y0 + (y1 - y0) * (minX - x0) / (x1 - x0);
                x = minX;
            }
            if (outside == code0)
            {
                x0 = x;
                y0 = y;
                code0 = Code(x0, y0);
            }
            else
            {
                x1 = x;
                y1 = y;
                code1 = Code(x1, y1);
            }
        }
    }

    private int Code(double x, double y)
    {
        int code = Inside;
        if (x < minX)
        {
            code |= LeftSide;
        }
        else if (x > maxX)
        {
            code |= RightSide;
        }
        if (y < minY)
        {
            code |= LowSide;
        }
        else if (y > maxY)
        {
            code |= HighSide;
        }
        return code;
    }
}
