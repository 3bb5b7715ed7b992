/// <summary>
/// An analog device (product ids 16 and 21). ServerSelection.CreateClient opens it.
/// </summary>
public class AnalogDevice : DeviceBase
{
    public AnalogDevice(DeviceHost host) : base(host)
    {
    }

    internal override void OnMessageReceived(object sender, ContextEventArgs e)
    {
    }

    internal override void OnUpdate()
    {
    }
}
