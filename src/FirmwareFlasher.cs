/// <summary>
/// A device in its firmware loader (product ids 2 and 20529). ServerSelection.CreateClient opens it.
/// </summary>
public class FirmwareFlasher : DeviceBase
{
    public FirmwareFlasher(DeviceHost host) : base(host)
    {
    }

    internal override void OnMessageReceived(object sender, ContextEventArgs e)
    {
    }

    internal override void OnUpdate()
    {
    }
}
