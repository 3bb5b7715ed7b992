/// <summary>
/// Line join: how two segments of a line meet.
/// </summary>
internal enum Alignment3
{
    Miter,
    Round,
    Bevel,
    AUTO = Miter,
    Default = Miter,
    None = Miter,
    Near = Miter,
    Far = Bevel
}
