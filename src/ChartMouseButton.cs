/// <summary>
/// The mouse button of a chart mouse-down event (ItemHolder.Target); XButton1 and XButton2 are the
/// first and second extra buttons.
/// </summary>
internal enum ChartMouseButton
{
    None,
    Left,
    Middle,
    Right,
    XButton1,
    XButton2
}
