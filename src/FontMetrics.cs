/// <summary>
/// An image as a PDF document holds it: size, bits per component, colour space, the colour bytes
/// and the alpha bytes (a soft mask), and whether viewers interpolate it.
/// </summary>
internal sealed class FontMetrics
{
    private readonly int width;
    private readonly int height;
    private readonly int bitsPerComponent;
    private readonly byte[] data;
    private readonly byte[] alphaData;
    private readonly bool interpolate;
    private readonly ColorSpace colorSpace;

    public FontMetrics(int width, int height, int bitsPerComponent, byte[] data, byte[] alphaData, bool interpolate, ColorSpace colorSpace)
    {
        this.width = width;
        this.height = height;
        this.bitsPerComponent = bitsPerComponent;
        this.data = data;
        this.alphaData = alphaData;
        this.interpolate = interpolate;
        this.colorSpace = colorSpace;
    }

    public int GetWidth()
    {
        return width;
    }

    public int GetHeight()
    {
        return height;
    }

    public int GetBitsPerComponent()
    {
        return bitsPerComponent;
    }

    public byte[] GetData()
    {
        return data;
    }

    public byte[] GetAlphaData()
    {
        return alphaData;
    }

    public bool GetInterpolate()
    {
        return interpolate;
    }

    public ColorSpace GetColorSpace()
    {
        return colorSpace;
    }
}
