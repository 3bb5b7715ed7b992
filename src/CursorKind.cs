/// <summary>
/// The cursor a gesture handler asks the view to show: Move while panning, Cross, SizeWE or SizeNS
/// while dragging a zoom rectangle over both axes, the horizontal one or the vertical one.
/// </summary>
internal enum CursorKind
{
    Default,
    Arrow,
    Cross,
    Move,
    SizeNS,
    SizeWE
}
