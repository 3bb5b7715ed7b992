/// <summary>
/// Alignment of a report table column.
/// </summary>
internal enum Alignment2
{
    Left,
    Center,
    Right
}
