/// <summary>
/// Holds a range of three doubles (maximum, minimum, nominal) and two colours, and renders them as
/// a call-style string built from the type and a looked-up format. All three doubles start as NaN,
/// and both colours start as NamedColors.NearTransparentBlack. ToCode picks the shortest argument
/// list that still carries the set data: five arguments when the upper colour is non-empty,
/// otherwise four when the lower colour is non-empty, otherwise three when nominal is not NaN, and
/// otherwise only maximum and minimum. Arguments are positional, so a non-empty upper colour also
/// emits nominal and the lower colour even when those are unset.
/// </summary>
internal sealed class ScaleRange : IndexedBase, IColorText
{
    private double nominal;

    private double minimum;

    private ArgbColor upperUnit;

    private double maximum;

    private ArgbColor lowerUnit;

    public ScaleRange()
    {
        Maximum(double.NaN);
        Minimum(double.NaN);
        Nominal(double.NaN);
        LowerUnit(NamedColors.NearTransparentBlack);
        UpperUnit(NamedColors.NearTransparentBlack);
    }

    public double Nominal()
    {
        return nominal;
    }

    public void Nominal(double x)
    {
        nominal = x;
    }

    public double Minimum()
    {
        return minimum;
    }

    public void Minimum(double y)
    {
        minimum = y;
    }

    public ArgbColor UpperUnit()
    {
        return upperUnit;
    }

    public void UpperUnit(ArgbColor value)
    {
        upperUnit = value;
    }

    public double Maximum()
    {
        return maximum;
    }

    public void Maximum(double value)
    {
        maximum = value;
    }

    public ArgbColor LowerUnit()
    {
        return lowerUnit;
    }

    public void LowerUnit(ArgbColor value)
    {
        lowerUnit = value;
    }

    public string ToCode()
    {
        if (!UpperUnit().IsEmpty())
        {
            return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1353978449), new object[5] { Maximum(), Minimum(), Nominal(), ColorExtensions.GetDisplayName(LowerUnit()), ColorExtensions.GetDisplayName(UpperUnit()) });
        }

        if (!LowerUnit().IsEmpty())
        {
            return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1354102868), new object[4] { Maximum(), Minimum(), Nominal(), ColorExtensions.GetDisplayName(LowerUnit()) });
        }

        if (!double.IsNaN(Nominal()))
        {
            return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1353979490), new object[3] { Maximum(), Minimum(), Nominal() });
        }

        return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1354103973), new object[2] { Maximum(), Minimum() });
    }
}
