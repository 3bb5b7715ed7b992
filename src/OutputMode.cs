/// <summary>
/// How the HTML report writer embeds a plot.
/// </summary>
internal enum OutputMode
{
    Svg
}
