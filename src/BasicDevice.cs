/// <summary>
/// A waveform device with the burst mode (product id 4). ServerSelection.CreateClient opens it.
/// </summary>
public class BasicDevice : DeviceBase
{
    public BasicDevice(DeviceHost host) : base(host)
    {
    }

    internal override void OnMessageReceived(object sender, ContextEventArgs e)
    {
    }

    internal override void OnUpdate()
    {
    }
}
