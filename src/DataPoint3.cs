/// <summary>
/// One item of the high-low and candlestick series: an x value with its high, low, open and close.
/// Open and close may be NaN, which draws the item without them.
/// </summary>
internal sealed class DataPoint3
{
    private readonly double x;
    private readonly double high;
    private readonly double low;
    private readonly double open;
    private readonly double close;

    public DataPoint3(double x, double high, double low, double open = double.NaN, double close = double.NaN)
    {
        this.x = x;
        this.high = high;
        this.low = low;
        this.open = open;
        this.close = close;
    }

    public double GetX()
    {
        return x;
    }

    public double GetHigh()
    {
        return high;
    }

    public double GetLow()
    {
        return low;
    }

    public double GetOpen()
    {
        return open;
    }

    public double GetClose()
    {
        return close;
    }
}
