/*
 * An immutable axis-aligned rectangle stored as a corner (x, y) plus a non-negative width and
 * height. Y grows upward here: Bottom is y and Top is y + height. Constructors and factory methods
 * normalize corner order, and the main constructor rejects negative sizes. The derived operations
 * (inflate, shrink, pad, offset, intersect) each build a new instance through that constructor, so
 * they inherit its checks.
 */
using System;
using System.Globalization;
using System.Text;

internal struct Bounds : IFormattable, IEquatable<Bounds>
{
    private readonly double h;
    private readonly double x;
    private readonly double y;
    private readonly double w;
    /// <summary>
    /// Width and height must be zero or more; each is checked separately and throws before any
    /// field is assigned.
    /// </summary>
    public Bounds(double x, double y, double width, double height)
    {
        if (width < 0) {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354103240), StringTable.Lookup(1354103235));
        }
        if (height < 0) {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354103195), StringTable.Lookup(1354103182));
        }
        this.x = x;
        this.y = y;
        this.w = width;
        this.h = height;
    }
    
    /// <summary>
    /// The rectangle with the two points as opposite corners, in either order.
    /// </summary>
    public Bounds(Point2D first, Point2D second)
        : this(Math.Min(first.x, second.x), Math.Min(first.y, second.y), Math.Abs(second.x - first.x), Math.Abs(second.y - first.y))
    {
    }

    public double Top()
    {
        double result = this.y + this.h;
        return result;
    }
    
    public double Height()
    {
        double result = this.h;
        return result;
    }
    
    public double Left()
    {
        double result = this.x;
        return result;
    }
    
    public double Right()
    {
        double result = this.x + this.w;
        return result;
    }
    
    public double Bottom()
    {
        double result = this.y;
        return result;
    }
    
    public double Width()
    {
        double result = this.w;
        return result;
    }
    
    public Point2D Center()
    {
        Point2D result = new Point2D(this.x + this.w * 0.5, this.y + h * 0.5);
        return result;
    }
    
    public Point2D TopLeft()
    {
        Point2D result = new Point2D(Left(), Top());
        return result;
    }
    
    public Point2D TopRight()
    {
        Point2D result = new Point2D(Right(), Top());
        return result;
    }
    
    public Point2D BottomLeft()
    {
        Point2D result = new Point2D(Left(), Bottom());
        return result;
    }
    
    public Point2D BottomRight()
    {
        Point2D result = new Point2D(Right(), Bottom());
        return result;
    }
    
    /// <summary>
    /// Despite the parameter names, the result uses the smaller of top and bottom as y and the
    /// absolute differences as sizes. Example: (4, 9, 1, 2) gives x 1, y 2, width 3, height 7.
    /// </summary>
    public static Bounds FromCorners(double left, double top, double right, double bottom)
    {
        double num = left;
        double num2 = right;
        double num3 = Math.Min(num, num2);
        double num4 = top;
        double num5 = bottom;
        Bounds result = new Bounds(num3, Math.Min(num4, num5), Math.Abs(right - left), Math.Abs(bottom - top));
        return result;
    }
    
    /// <summary>
    /// All four edges count as inside, so a point exactly on a border is contained.
    /// </summary>
    public bool Contains(double x, double y)
    {
        double num = x;
        if (num >= this.Left()) {
            double num2 = x;
            if (num2 <= this.Right() && y >= this.Bottom()) {
                return y <= this.Top();
            }
        }

        return false;
    }
    
    public bool Contains(Point2D pt)
    {
        bool result = this.Contains(pt.x, pt.y);
        return result;
    }
    
    /// <summary>
    /// Formats with the invariant culture, so the text does not depend on the current locale.
    /// </summary>
    public override string ToString()
    {
        IFormatProvider provider = CultureInfo.InvariantCulture;
        object[] args = new object[4];
        args[0] = this.x;
        args[1] = this.y;
        args[2] = this.w;
        args[3] = this.h;
        string result = string.Format(provider, StringTable.Lookup(1354103143), args);
        return result;
    }
    
    /// <summary>
    /// Produces "(x" then y, width and height, each joined by the same looked-up separator, then
    /// ")". Each number uses the caller's format and provider.
    /// </summary>
    public string ToString(string format, IFormatProvider provider)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append('(');
        StringBuilder stringBuilder2 = stringBuilder;
        double num = x;
        stringBuilder2.Append(num.ToString(format, provider));
        stringBuilder.Append(StringTable.Lookup(1354043780));
        StringBuilder stringBuilder3 = stringBuilder;
        double num2 = y;
        stringBuilder3.Append(num2.ToString(format, provider));
        stringBuilder.Append(StringTable.Lookup(1354043780));
        StringBuilder stringBuilder4 = stringBuilder;
        double num3 = w;
        stringBuilder4.Append(num3.ToString(format, provider));
        stringBuilder.Append(StringTable.Lookup(1354043780));
        num = h;
        stringBuilder.Append(num.ToString(format, provider));
        stringBuilder.Append(')');
        string result = stringBuilder.ToString();
        
        return result;
    }
    
    /// <summary>
    /// The comparison is exact per field. double.Equals treats NaN as equal to NaN, unlike the ==
    /// operator.
    /// </summary>
    public bool Equals(Bounds other)
    {
        bool result = this.x.Equals(other.x)&&this.y.Equals(other.y)&&this.w.Equals(other.w)&&h.Equals(other.h);
        return result;
    }
    
    /// <summary>
    /// Grows by dx on both left and right and dy on both bottom and top. A negative amount more
    /// than half a dimension makes that dimension negative, and the constructor then throws.
    /// </summary>
    public Bounds Inflate(double dx, double dy)
    {
        double left = x - dx;
        var num = y - dy;
        var num2 = w + dx * 2.0;
        var num3 = h + dy * 2.0;
        Bounds result = new Bounds(left, num, num2, num3);
        return result;
    }
    
    /// <summary>
    /// Example: x 0, width 10, MinX 2, MaxX 3 gives x 2, width 5. Sizes are clamped at zero, so
    /// padding larger than the rectangle cannot make the constructor throw.
    /// </summary>
    public Bounds Shrink(BoundingBox2 padding)
    {
        double left = x + padding.GetMinX();
        double num = y + padding.GetMinY();
        double num2 = Math.Max(0.0, w - padding.GetMinX() - padding.GetMaxX());
        double num3 = Math.Max(0.0, h - padding.GetMinY() - padding.GetMaxY());
        Bounds result = new Bounds(left, num, num2, num3);
        return result;
    }
    
    /// <summary>
    /// The opposite of Shrink: it moves the origin back by the min padding and adds both sides to
    /// each size, with no clamping.
    /// </summary>
    public Bounds Pad(BoundingBox2 padding)
    {
        double num = x - padding.GetMinX();
        double num2 = y - padding.GetMinY();
        double num3 = w + padding.GetMinX() + padding.GetMaxX();
        double num4 = h + padding.GetMinY() + padding.GetMaxY();
        Bounds result = new Bounds(num, num2, num3, num4);
        return result;
    }
    
    public Bounds Offset(double dx, double dy)
    {
        double num = x + dx;
        double num2 = y + dy;
        Bounds result = new Bounds(num, num2, w, h);
        return result;
    }

    /// <summary>
    /// Each edge of this rectangle is clamped into the other's range. Example: X spans 0..10 and
    /// 5..20 give 5..10. Disjoint spans 0..3 and 5..20 give a zero width at 5 instead of throwing.
    /// </summary>
    public Bounds Intersect(Bounds other)
    {
        double num = Math.Max(Math.Min(this.Left(), other.Right()), other.Left());
        double num2 = Math.Max(Math.Min(this.Bottom(), other.Top()), other.Bottom());
        double num3 = Math.Max(Math.Min(this.Right(), other.Right()), other.Left());
        double num4 = Math.Max(Math.Min(this.Top(), other.Top()), other.Bottom());
        Bounds result = FromCorners(num, num2, num3, num4);
        return result;
    }
}
