/// <summary>
/// What an axis' values are: plain numbers, or the indices of named categories.
/// </summary>
internal enum AxisKind
{
    None,
    Category
}
