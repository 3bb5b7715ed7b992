/*
 * Holds three comparison options behind setters that check the range. The string comparison starts
 * as Ordinal, and the other two start at enum value 0. A setter throws ArgumentOutOfRangeException
 * before assigning, so a rejected value leaves the earlier setting in place.
 */
using System;

internal sealed class ComparisonSettings
{
    private MergeArrayHandling mode;
    private MergeNullValueHandling kind;
    private StringComparison comparison;

    public ComparisonSettings()
    {
        this.comparison = StringComparison.Ordinal;
    }

    public MergeArrayHandling Mode()
    {
        return this.mode;
    }

    public void Mode(MergeArrayHandling value)
    {
        // Only numeric values 0 to 3 pass. For example, (MergeArrayHandling)4 throws.
        if ((int) value < 0 || (int) value > 3)
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354074970));
        this.mode = value;
    }

    public MergeNullValueHandling Kind()
    {
        return this.kind;
    }

    public void Kind(MergeNullValueHandling value)
    {
        // Only 0 and 1 are accepted.
        if ((int) value < 0 || (int) value > 1)
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354074957));
        this.kind = value;
    }

    public StringComparison Comparison()
    {
        return this.comparison;
    }

    public void Comparison(StringComparison p_CompareMode)
    {
        // The range 0 to 5 spans the six members of StringComparison.
        if ((int) p_CompareMode < 0 || (int) p_CompareMode > 5)
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354074944));
        this.comparison = p_CompareMode;
    }
}
