// Stand-in for the hardware: simulated USB devices of the program's vendor (id 30890), one per
// product id the program supports, on a simulated bus that DeviceHost enumerates and opens.
// A device gets every packet a device class writes in Receive, and pushes its replies into the
// read path of the open DeviceHosts with Reply, one transfer each. This base decodes nothing and
// answers nothing; a device that decodes its commands derives from it.
using System;
using System.Collections.Generic;
using System.Linq;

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
        new SimulatedDevice(34, "Simulated device", "SIM-34-0001"),
        new SimulatedDevice(35, "Simulated device", "SIM-35-0001"),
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
