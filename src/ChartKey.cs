/// <summary>
/// The key of a chart key event (ProviderHolder), with the members the controller binds.
/// </summary>
internal enum ChartKey
{
    Home = 7,
    Up = 9,
    Down = 10,
    Left = 11,
    Right = 12,
    PageUp = 13,
    PageDown = 14,
    A = 15,
    C = 17,
    R = 32,
    Add = 61,
    Subtract = 62
}
