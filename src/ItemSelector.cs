/// <summary>
/// Holds four FontMetrics2 slots and picks one from two flags: fallback when both flags are set,
/// secondary when positive, tertiary when negative, otherwise primary. A null slot passes the
/// choice on to the next rule, so primary is the last resort and may itself be null.
/// </summary>
internal sealed class ItemSelector
{
    private FontMetrics2 primary;

    private FontMetrics2 secondary;

    private FontMetrics2 tertiary;

    private FontMetrics2 fallback;

    public FontMetrics2 GetPrimary()
    {
        return primary;
    }

    public void SetPrimary(FontMetrics2 what)
    {
        primary = what;
    }

    public FontMetrics2 GetSecondary()
    {
        return secondary;
    }

    public void SetSecondary(FontMetrics2 what)
    {
        secondary = what;
    }

    public FontMetrics2 GetTertiary()
    {
        return tertiary;
    }

    public void SetTertiary(FontMetrics2 what)
    {
        tertiary = what;
    }

    public FontMetrics2 GetFallback()
    {
        return fallback;
    }

    public void SetFallback(FontMetrics2 what)
    {
        fallback = what;
    }

    public FontMetrics2 Select(bool positive, bool negative)
    {
        // Example: with both flags true and no fallback, secondary is returned if it is set, else
        // tertiary, else primary.
        if (positive && negative && GetFallback() != null)
        {
            return GetFallback();
        }
        if (positive && GetSecondary() != null)
        {
            return GetSecondary();
        }
        if (negative && GetTertiary() != null)
        {
            return GetTertiary();
        }
        return GetPrimary();
    }
}
