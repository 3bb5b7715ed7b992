using System.Runtime.InteropServices;

/// <summary>
/// What WinUSB reports for one pipe: PipeType its type, PipeId its id (endpoint address; bit 0x80 marks
/// an IN pipe), MaximumPacketSize its maximum packet size, and the polling interval.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct DeviceRegisters
{
    public ConnectionState PipeType;
    public byte PipeId;
    public ushort MaximumPacketSize;
    public byte Interval;
}
