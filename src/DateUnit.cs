/// <summary>
/// The calendar unit of a date axis' tick steps, shortest first; Auto picks one from the range.
/// </summary>
internal enum DateUnit
{
    Auto,
    Milliseconds,
    Seconds,
    Minutes,
    Hours,
    Days,
    Weeks,
    Months,
    Years
}
