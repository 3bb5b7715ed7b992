/// <summary>
/// The pipe types as WinUSB reports them: Open is a bulk pipe and Closed an interrupt pipe.
/// </summary>
public enum ConnectionState
{
    Control = 0,
    Isochronous = 1,
    Open = 2,
    Closed = 3
}
