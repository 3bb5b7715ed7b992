// The smallest form of ReadOnlyItem while src/UtilitiesModule.Designer.cs is left out of the build, so that
// ServerSelection.CreateClient compiles and can open the device. It goes when that file comes in.
internal sealed class ReadOnlyItem : DeviceBase
{
    public ReadOnlyItem(DeviceHost host) : base(host)
    {
    }

    internal override void OnMessageReceived(object sender, ContextEventArgs e)
    {
    }

    internal override void OnUpdate()
    {
    }
}
