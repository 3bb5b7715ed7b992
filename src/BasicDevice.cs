/// <summary>
/// A waveform driver that also runs bursts (product id 4). ServerSelection.CreateClient opens it;
/// its window offers the burst mode.
/// </summary>
public class BasicDevice : WaveformDriver
{
    public BasicDevice(DeviceHost host) : base(host)
    {
    }
}
