// The smallest form of PulseController while src/PulseController.cs is left out of the build, so that
// ServerSelection.CreateClient compiles and can open the device. It goes when that file comes in.
public sealed class PulseController : DeviceBase
{
    public PulseController(DeviceHost host) : base(host)
    {
    }

    internal override void OnMessageReceived(object sender, ContextEventArgs e)
    {
    }

    internal override void OnUpdate()
    {
    }
}
