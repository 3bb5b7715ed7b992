/// <summary>
/// One interface of an open device; Index() is its index, which TransferStream passes to the
/// WinUSB calls of its pipes.
/// </summary>
public sealed class EndpointInfo
{
    private readonly int index;

    internal EndpointInfo(int index)
    {
        this.index = index;
    }

    public int Index()
    {
        return index;
    }
}
