/// <summary>
/// Where a line series writes its title: nowhere, beside its first point or beside its last point.
/// </summary>
internal enum EndLabelMode
{
    None,
    Start,
    End
}
