using System.Runtime.InteropServices;

/// <summary>
/// What WinUSB reports for one pipe: cqx its type, cqy its id (endpoint address; bit 0x80 marks
/// an IN pipe), cqz its maximum packet size, and the polling interval.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct DeviceRegisters
{
    public ConnectionState cqx;
    public byte cqy;
    public ushort cqz;
    public byte Interval;
}
