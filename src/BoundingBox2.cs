/// <summary>
/// Widths of the four edges of a border or margin: MinX left, MinY top, MaxX right, MaxY bottom.
/// </summary>
internal struct BoundingBox2
{
    private readonly double minX;
    private readonly double minY;
    private readonly double maxX;
    private readonly double maxY;

    public BoundingBox2(double all)
        : this(all, all, all, all)
    {
    }

    public BoundingBox2(double minX, double minY, double maxX, double maxY)
    {
        this.minX = minX;
        this.minY = minY;
        this.maxX = maxX;
        this.maxY = maxY;
    }

    public double GetMinX()
    {
        return minX;
    }

    public double GetMinY()
    {
        return minY;
    }

    public double GetMaxX()
    {
        return maxX;
    }

    public double GetMaxY()
    {
        return maxY;
    }
}
