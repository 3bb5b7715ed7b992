using System.Runtime.InteropServices;

/// <summary>
/// The 9-byte USB configuration descriptor, laid out as the device sends it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ConfigurationDescriptor
{
    public byte Length;
    public byte DescriptorType;
    public ushort TotalLength;
    public byte NumInterfaces;
    public byte ConfigurationValue;
    public byte ConfigurationIndex;
    public byte Attributes;
    public byte MaxPower;
}
