/// <summary>
/// A point of a scatter series: x and y, an optional marker size and colour value (NaN when not
/// given) and an optional tag.
/// </summary>
internal class IDataPoint
{
    private readonly double first;
    private readonly double second;
    private readonly double third;
    private readonly double fourth;
    private readonly object tag;

    public IDataPoint(double first, double second, double third, double fourth, object tag)
    {
        this.first = first;
        this.second = second;
        this.third = third;
        this.fourth = fourth;
        this.tag = tag;
    }

    /// <summary>The x value.</summary>
    public double GetFirst() => first;

    /// <summary>The y value.</summary>
    public double GetSecond() => second;

    /// <summary>The marker size; NaN uses the series' size.</summary>
    public double GetThird() => third;

    /// <summary>The value a colour axis maps to a colour.</summary>
    public double GetFourth() => fourth;

    public object GetTag() => tag;

    /// <summary>The point as the code that would create it.</summary>
    public virtual string ToDisplayString()
    {
        return StringFormatter.FormatCall(GetType(), "{0},{1},{2},{3}", new object[] { first, second, third, fourth });
    }
}
