/// <summary>
/// The mouse button of a chart mouse-down event (ItemHolder.Target). No caller names a member yet.
/// </summary>
internal enum so
{
}
