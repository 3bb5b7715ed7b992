/// <summary>
/// Dash arrays for the line styles, as lengths of dash and gap in units of the line thickness.
/// </summary>
internal static class DashPatterns
{
    /// <summary>
    /// A solid line, and a style that draws no line, have no dash array (null).
    /// </summary>
    public static double[] GetDashArray(Alignment style)
    {
        switch (style)
        {
            case Alignment.Dash:
                return new double[] { 4, 1 };
            default:
                return null;
        }
    }
}
