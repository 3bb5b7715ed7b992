using System.Runtime.InteropServices;

/// <summary>
/// The 9-byte USB interface descriptor, laid out as the device sends it; NumEndpoints is the number of
/// endpoints (pipes) the interface has.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct InterfaceDescriptor
{
    public byte Length;
    public byte DescriptorType;
    public byte InterfaceNumber;
    public byte AlternateSetting;
    public byte NumEndpoints;
    public byte InterfaceClass;
    public byte InterfaceSubClass;
    public byte InterfaceProtocol;
    public byte InterfaceIndex;
}
