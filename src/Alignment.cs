/// <summary>
/// Line style: how a line is dashed. Automatic lets the series pick one; None and Hidden draw no line.
/// </summary>
internal enum Alignment
{
    Solid,
    Dash,
    None,
    Automatic,
    Default = Solid,
    Hidden = None
}
