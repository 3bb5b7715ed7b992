/// <summary>
/// How a date is written as text.
/// </summary>
internal enum DateFormatStyle
{
    IsoDate
}
