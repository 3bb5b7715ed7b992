using System.Runtime.InteropServices;

/// <summary>
/// The 18-byte USB device descriptor, laid out as the device sends it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct DeviceDescriptor
{
    public byte Length;
    public byte DescriptorType;
    public ushort USBVersion;
    public byte Class;
    public byte SubClass;
    public byte Protocol;
    public byte MaxPacketSize0;
    public ushort VendorID;
    public ushort ProductID;
    public ushort DeviceVersion;
    public byte ManufacturerIndex;
    public byte ProductIndex;
    public byte SerialNumberIndex;
    public byte NumConfigurations;
}
