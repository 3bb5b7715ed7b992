// Stand-in for the hardware: simulated USB devices of the program's vendor (id 30890), one per
// product id the program supports, on a simulated bus that DeviceHost enumerates and opens.
// A device gets every packet a device class writes in Receive, and pushes its replies into the
// read path of the open DeviceHosts with Reply, one transfer each. This base decodes nothing and
// answers nothing; a device that decodes its commands derives from it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

internal class SimulatedDevice
{
    private static readonly List<SimulatedDevice> bus = new List<SimulatedDevice>
    {
        new SimulatedDevice(33, "Simulated device", "SIM-33-0001"),
        new SimulatedDevice(64, "Simulated device", "SIM-64-0001"),
        // CreateClient takes id 2 for a waveform driver when the product name is the one it
        // compares with; any other name makes it a firmware flasher.
        new SimulatedDevice(2, StringTable.Lookup(1354061481), "SIM-02-0001"),
        new SimulatedDevice(3, "Simulated device", "SIM-03-0001"),
        new SimulatedDevice(4, "Simulated device", "SIM-04-0001"),
        new SimulatedConfigurator(34, "Simulated device", "SIM-34-0001"),
        new SimulatedConfigurator(35, "Simulated device", "SIM-35-0001"),
    };

    private readonly List<DeviceHost> openHosts = new List<DeviceHost>();
    private readonly string[] strings;
    private bool attached = true;

    public SimulatedDevice(int productId, string product, string serial)
    {
        ProductId = productId;
        // String descriptors 1 to 5: manufacturer, product, serial number, and the firmware's
        // build date and time.
        strings = new[] { "Simulated", product, serial, "Mar 14 2024", "09:26:53" };
        InterfaceClass = new Guid(StringTable.Lookup(1354061526));
        Path = string.Format(@"\\?\usb#vid_{0:x4}&pid_{1:x4}#{2}#{{{3}}}", VendorId, productId, serial, InterfaceClass);
    }

    public int VendorId => 30890;

    public int ProductId { get; }

    public Guid InterfaceClass { get; }

    public string Path { get; }

    public static SimulatedDevice[] GetAttached()
    {
        lock (bus)
        {
            return bus.Where(device => device.attached).ToArray();
        }
    }

    public static void Plug(SimulatedDevice device)
    {
        lock (bus)
        {
            device.attached = true;
            if (!bus.Contains(device))
            {
                bus.Add(device);
            }
        }
    }

    /// <summary>
    /// The device leaves the bus: enumeration no longer lists it and its open hosts read no more.
    /// </summary>
    public void Unplug()
    {
        DeviceHost[] hosts;
        lock (bus)
        {
            attached = false;
            hosts = openHosts.ToArray();
            openHosts.Clear();
        }
        foreach (DeviceHost host in hosts)
        {
            host.Close();
        }
    }

    /// <summary>
    /// Index 0 and indexes past 5 have no string.
    /// </summary>
    public string GetString(int index)
    {
        return index >= 1 && index <= strings.Length ? strings[index - 1] : null;
    }

    public DeviceDescriptor GetDeviceDescriptor()
    {
        DeviceDescriptor descriptor = new DeviceDescriptor();
        descriptor.Length = 18;
        descriptor.DescriptorType = 1;
        descriptor.USBVersion = 0x0200;
        descriptor.Class = 0xFF;
        descriptor.MaxPacketSize0 = 64;
        descriptor.VendorID = (ushort)VendorId;
        descriptor.ProductID = (ushort)ProductId;
        descriptor.ManufacturerIndex = 1;
        descriptor.ProductIndex = 2;
        descriptor.SerialNumberIndex = 3;
        descriptor.NumConfigurations = 1;
        return descriptor;
    }

    internal void Open(DeviceHost host)
    {
        lock (bus)
        {
            if (!attached)
            {
                throw new HotKeyException("The device is not attached.");
            }
            openHosts.Add(host);
        }
    }

    internal void Close(DeviceHost host)
    {
        lock (bus)
        {
            openHosts.Remove(host);
        }
    }

    /// <summary>
    /// One packet as the device class wrote it.
    /// </summary>
    public virtual void Receive(byte[] packet)
    {
    }

    protected void Reply(byte[] packet)
    {
        DeviceHost[] hosts;
        lock (bus)
        {
            hosts = openHosts.ToArray();
        }
        foreach (DeviceHost host in hosts)
        {
            host.Deliver(packet);
        }
    }
}

/// <summary>
/// The configurator boards, ids 34 (DeviceLink) and 35 (StatusReporter). They take
/// CONFIGURE_DEVICE (1: int, 4-byte name, then the board's fields) and CHANGE_HWREV (2: 4-byte
/// revision), and answer each with byte 1, an 8-character id (the last name sent and the board's
/// revision, 4 characters each) and 16 bytes: the MD5 digest of the command as it came. Board 35
/// stops its recording after the timeout sent in its configuration (the int after the three
/// floats, in seconds), and both boards restart once their revision changes; a stop or restart
/// ends the reads of the hosts open on the board, which stays on the bus.
/// </summary>
internal sealed class SimulatedConfigurator : SimulatedDevice
{
    private string name = "    ";
    private string revision = "A1  ";

    public SimulatedConfigurator(int productId, string product, string serial) : base(productId, product, serial)
    {
    }

    public override void Receive(byte[] packet)
    {
        if (packet[0] == 1 && packet.Length == (ProductId == 34 ? 21 : 25))
        {
            name = Field(packet, 5);
        }
        else if (packet[0] == 2 && packet.Length == 5)
        {
            revision = Field(packet, 1);
        }
        else
        {
            return;
        }
        byte[] reply = new byte[25];
        reply[0] = 1;
        Encoding.ASCII.GetBytes(name + revision, 0, 8, reply, 1);
        using (MD5 md5 = MD5.Create())
        {
            Buffer.BlockCopy(md5.ComputeHash(packet), 0, reply, 9, 16);
        }
        Reply(reply);
        if (packet[0] == 2)
        {
            Stop();
        }
        else if (ProductId == 35)
        {
            int timeout = BitConverter.ToInt32(packet, 17);
            Task.Delay(TimeSpan.FromSeconds(Math.Max(timeout, 0))).ContinueWith(task => Stop());
        }
    }

    private static string Field(byte[] packet, int offset)
    {
        return Encoding.ASCII.GetString(packet, offset, 4).Replace('\0', ' ');
    }

    private void Stop()
    {
        Unplug();
        Plug(this);
    }
}
