/// <summary>
/// Adds two extra doubles, firstParameter and secondParameter, to the four values and tag held by
/// the base type; the third and fourth values default to NaN, which marks them as absent. The two
/// parameters have private setters, so they are fixed once the constructor has run. ToDisplayString
/// chooses one of three formats depending on which optional values are NaN.
/// </summary>
internal sealed class DataPoint : IDataPoint
{
    private double firstParameter;
    private double secondParameter;

    public DataPoint(
        double first,
        double second,
        double firstParameter,
        double secondParameter,
        double third = double.NaN,
        double fourth = double.NaN,
        object tag = null)
        : base(first, second, third, fourth, tag)
    {
        SetFirstParameter(firstParameter);
        SetSecondParameter(secondParameter);
    }

    public double GetFirstParameter()
    {
        return firstParameter;
    }

    private void SetFirstParameter(double value)
    {
        firstParameter = value;
    }

    public double GetSecondParameter()
    {
        return secondParameter;
    }

    private void SetSecondParameter(double value)
    {
        secondParameter = value;
    }

    /// <summary>
    /// NaN marks an absent value. If the third value is NaN but the fourth is set, neither short
    /// form applies, so the full six-value format is used and prints NaN for the third.
    /// </summary>
    public override string ToDisplayString()
    {
        if (double.IsNaN(GetThird()) && double.IsNaN(GetFourth()))
        {
            return StringFormatter.FormatCall(
                GetType(),
                StringTable.Lookup(1353977891),
                new object[] { GetFirst(), GetSecond(), GetFirstParameter(), GetSecondParameter() });
        }

        if (double.IsNaN(GetFourth()))
        {
            return StringFormatter.FormatCall(
                GetType(),
                StringTable.Lookup(1353977860),
                new object[] { GetFirst(), GetSecond(), GetFirstParameter(), GetSecondParameter(), GetThird() });
        }

        return StringFormatter.FormatCall(
            GetType(),
            StringTable.Lookup(1353978346),
            new object[] { GetFirst(), GetSecond(), GetFirstParameter(), GetSecondParameter(), GetThird(), GetFourth() });
    }
}
