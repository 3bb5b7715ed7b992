/// <summary>
/// The texts the pulse generator's settings log with their limits, each a format that takes the
/// minimum and the maximum, worded as the settings' descriptions in the property grid.
/// </summary>
internal static class UiText
{
    internal static string CurrentLimitFormat() => "Adjusts the current step size. \nMin: {0}, Max: {1}";

    internal static string OnTimeLimitFormat() => "Sets the length of time the pulse is high. \nMin: {0}, Max: {1}";

    internal static string OffTimeLimitFormat() => "Sets the length of time the pulse is low.  \nMin: {0}, Max: {1}";

    internal static string RiseTimeLimitFormat() => "PULSE RISE TIME \nMin: {0}, Max: {1}";

    internal static string SingleShotHint() => "Single Shot";
}
