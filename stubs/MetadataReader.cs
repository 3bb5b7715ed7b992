// Stand-in for the USB library's device-list entry, as DeviceHost.Enumerate gives it: the vendor
// id, product id and device path of one attached (simulated) device. Called members only.
public sealed class MetadataReader
{
    internal MetadataReader(SimulatedDevice device)
    {
        Device = device;
    }

    internal SimulatedDevice Device { get; }

    public int GetMajorVersion()
    {
        return Device.VendorId;
    }

    public int GetMinorVersion()
    {
        return Device.ProductId;
    }

    public string GetAuthor()
    {
        return Device.Path;
    }
}
