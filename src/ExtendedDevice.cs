/// <summary>
/// A waveform device with the wider phase range (product id 3). ServerSelection.CreateClient opens it.
/// </summary>
public class ExtendedDevice : DeviceBase
{
    public ExtendedDevice(DeviceHost host) : base(host)
    {
    }

    internal override void OnMessageReceived(object sender, ContextEventArgs e)
    {
    }

    internal override void OnUpdate()
    {
    }
}
