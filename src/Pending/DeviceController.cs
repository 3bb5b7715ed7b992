// The smallest form of DeviceController while src/DeviceController.cs is left out of the build, so that
// ServerSelection.CreateClient compiles and can open the device. It goes when that file comes in.
public sealed class DeviceController : DeviceBase
{
    public DeviceController(DeviceHost host) : base(host)
    {
    }

    internal override void OnMessageReceived(object sender, ContextEventArgs e)
    {
    }

    internal override void OnUpdate()
    {
    }
}
