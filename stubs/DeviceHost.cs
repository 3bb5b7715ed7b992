// Stand-in for the USB library's open device, backed by the simulated devices of
// stubs/SimulatedDevice.cs: Enumerate lists the attached devices of an interface class, the
// descriptors are the simulated device's, Write hands each packet to the device, and Read takes
// the replies it pushes, one transfer a call. Called members only. WinUsbSession() is the WinUSB session
// that the library's own pipe classes (TransferStream, ChannelHandle) work through; a simulated
// device has none.
using System;
using System.Collections.Concurrent;
using System.Linq;

public sealed class DeviceHost : IDisposable
{
    private readonly SimulatedDevice device;
    private readonly BlockingCollection<byte[]> replies = new BlockingCollection<byte[]>();
    private int[] configuration;

    public DeviceHost(MetadataReader metadata)
    {
        device = metadata.Device;
        device.Open(this);
    }

    public static MetadataReader[] Enumerate(Guid interfaceClass)
    {
        return SimulatedDevice.GetAttached()
            .Where(device => device.InterfaceClass == interfaceClass)
            .Select(device => new MetadataReader(device))
            .ToArray();
    }

    /// <summary>
    /// The program's four values are kept; what the library makes of them is not visible from the
    /// program, and a simulated device needs none of it.
    /// </summary>
    public void Configure(int first, int second, int third, int fourth)
    {
        configuration = new[] { first, second, third, fourth };
    }

    public UsbDeviceInfo GetDescriptor()
    {
        return new UsbDeviceInfo(device.Path, device.GetDeviceDescriptor(), GetStringDescriptor(1), GetStringDescriptor(2), GetStringDescriptor(3));
    }

    public string GetStringDescriptor(int index)
    {
        return device.GetString(index);
    }

    internal WinUsbDevice WinUsbSession()
    {
        return null;
    }

    /// <summary>
    /// Waits for the next reply and copies as much of it as fits; 0 once the host is closed.
    /// </summary>
    public int Read(byte[] buffer, int offset, int size)
    {
        byte[] packet;
        try
        {
            packet = replies.Take();
        }
        catch (InvalidOperationException)
        {
            return 0;
        }
        int count = Math.Min(size, packet.Length);
        Buffer.BlockCopy(packet, 0, buffer, offset, count);
        return count;
    }

    public void Write(byte[] buffer, int offset, int size)
    {
        if (replies.IsAddingCompleted)
        {
            throw new HotKeyException("The device is not open.");
        }
        byte[] packet = new byte[size];
        Buffer.BlockCopy(buffer, offset, packet, 0, size);
        device.Receive(packet);
    }

    internal void Deliver(byte[] packet)
    {
        try
        {
            replies.Add(packet);
        }
        catch (InvalidOperationException)
        {
            // Closed meanwhile: the reply has no reader.
        }
    }

    internal void Close()
    {
        replies.CompleteAdding();
    }

    public void Dispose()
    {
        device.Close(this);
        Close();
    }
}
