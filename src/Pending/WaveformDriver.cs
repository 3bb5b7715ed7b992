// The smallest form of WaveformDriver while src/OpenCL_GPU.cs is left out of the build, so that
// ServerSelection.CreateClient compiles and can open the device. It goes when that file comes in.
public class WaveformDriver : DeviceBase
{
    public WaveformDriver(DeviceHost host) : base(host)
    {
    }

    internal override void OnMessageReceived(object sender, ContextEventArgs e)
    {
    }

    internal override void OnUpdate()
    {
    }
}
