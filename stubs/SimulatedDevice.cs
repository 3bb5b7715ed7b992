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
        new SimulatedWaveformDevice(2, StringTable.Lookup(1354061481), "SIM-02-0001", false),
        new SimulatedWaveformDevice(3, "Simulated device", "SIM-03-0001", true),
        new SimulatedWaveformDevice(4, "Simulated device", "SIM-04-0001", false),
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

/// <summary>
/// The waveform drivers, ids 2 and 4 (text protocol) and 3 (binary protocol). They take the
/// commands of DeviceDriver.CommandId, the four settings with their value as an int (or as the
/// byte or short some classes send), and answer: RequestModel with their identity; a reading
/// request with that reading as 5-character text; and, in the binary protocol, every setting with
/// all four readings at once. The readings follow the settings: the current the CDAC level, the
/// temperature the duty cycle, the input voltage the slew rate and the output voltage the
/// frequency. While a mode runs, each change of the output sends the waveform it makes -- a header
/// with the count of blocks, then 32 blocks of 128 samples: pulses of the set frequency (rising
/// across the window in a sweep, the first quarter only in a burst), high for the duty cycle's
/// share of each period, as high as the CDAC level and with edges as steep as the slew rate; a
/// stop sends a flat one.
/// </summary>
internal sealed class SimulatedWaveformDevice : SimulatedDevice
{
    private const int BlockCount = 32;
    private const int BlockSamples = 128;

    private readonly object sync = new object();
    private readonly bool binary;
    private int level;
    private int duty;
    private int frequency;
    private int slew;
    private DeviceDriver.CommandId mode = DeviceDriver.CommandId.Stop;

    public SimulatedWaveformDevice(int productId, string product, string serial, bool binary) : base(productId, product, serial)
    {
        this.binary = binary;
    }

    public override void Receive(byte[] packet)
    {
        var command = (DeviceDriver.CommandId)packet[0];
        int value = packet.Length >= 5 ? BitConverter.ToInt32(packet, 1) : packet.Length == 3 ? BitConverter.ToInt16(packet, 1) : packet.Length == 2 ? packet[1] : 0;
        lock (sync)
        {
            switch (command)
            {
                case DeviceDriver.CommandId.RequestModel:
                    SendIdentity();
                    return;
                case DeviceDriver.CommandId.RequestCurrent:
                    Reply(DeviceDriver.ResponseType.Current, Text(Current()));
                    return;
                case DeviceDriver.CommandId.RequestTemperature:
                    Reply(DeviceDriver.ResponseType.Temperature, Text(Temperature()));
                    return;
                case DeviceDriver.CommandId.RequestVoltage:
                    Reply(DeviceDriver.ResponseType.Voltage, Text(InputVoltage()).Concat(Text(OutputVoltage())).ToArray());
                    return;
                case DeviceDriver.CommandId.AdjustCDAC:
                    level = value;
                    break;
                case DeviceDriver.CommandId.SetDutyCycle:
                    duty = value;
                    break;
                case DeviceDriver.CommandId.FrequencyAdjust:
                    frequency = value;
                    break;
                case DeviceDriver.CommandId.SlewAdjustment:
                    slew = value;
                    break;
                case DeviceDriver.CommandId.Start:
                case DeviceDriver.CommandId.Sweep:
                case DeviceDriver.CommandId.Burst:
                case DeviceDriver.CommandId.Stop:
                    mode = command;
                    SendWaveform();
                    return;
                default:
                    return;
            }
            if (binary)
            {
                SendMeasurements();
            }
            if (mode != DeviceDriver.CommandId.Stop)
            {
                SendWaveform();
            }
        }
    }

    private double Current() => level * 0.01;

    private double Temperature() => 25 + duty * 0.2;

    private double InputVoltage() => 12 - slew * 0.02;

    private double OutputVoltage() => frequency * 0.4;

    /// <summary>
    /// Text: the mode letter, then hardware revision, firmware major and minor, and build number.
    /// Binary: firmware version, model id (6 running continuous, 7 sweeping), then four words.
    /// </summary>
    private void SendIdentity()
    {
        bool sweeping = mode == DeviceDriver.CommandId.Sweep;
        if (!binary)
        {
            Reply(DeviceDriver.ResponseType.TextIdentity, Encoding.ASCII.GetBytes((sweeping ? "B" : "A") + "01" + "02" + "03" + "004"));
            return;
        }
        short model = (short)(mode == DeviceDriver.CommandId.Start ? 6 : sweeping ? 7 : 0);
        Reply(DeviceDriver.ResponseType.BinaryIdentity, new short[] { 203, model, 1, 0, 0, 0 }.SelectMany(BitConverter.GetBytes).ToArray());
        SendMeasurements();
    }

    private void SendMeasurements()
    {
        Reply(DeviceDriver.ResponseType.Measurements, BitConverter.GetBytes((short)0)
            .Concat(new[] { Current(), Temperature(), InputVoltage(), OutputVoltage() }.SelectMany(v => BitConverter.GetBytes((float)v)))
            .ToArray());
    }

    private void SendWaveform()
    {
        Reply(DeviceDriver.ResponseType.WaveformHeader, BitConverter.GetBytes((short)BlockCount));
        short[] samples = Waveform();
        for (int block = 0; block < BlockCount; block++)
        {
            byte[] bytes = new byte[BlockSamples * 2];
            Buffer.BlockCopy(samples, block * bytes.Length, bytes, 0, bytes.Length);
            Reply(bytes);
        }
    }

    private short[] Waveform()
    {
        int count = BlockCount * BlockSamples;
        short[] samples = new short[count];
        if (mode == DeviceDriver.CommandId.Stop)
        {
            return samples;
        }
        double high = Math.Min(level * 8, short.MaxValue);
        double step = Math.Max(high * Math.Max(slew, 1) / 100.0, 1);
        double share = Math.Min(Math.Max(duty, 0), 255) / 255.0;
        double cycles = Math.Max(frequency, 1);
        double phase = 0;
        double output = 0;
        for (int i = 0; i < count; i++)
        {
            double rate = mode == DeviceDriver.CommandId.Sweep ? cycles * (1 + (double)i / count) : cycles;
            phase += rate / count;
            bool on = phase - Math.Floor(phase) < share && (mode != DeviceDriver.CommandId.Burst || i < count / 4);
            double target = on ? high : 0;
            output += Math.Max(-step, Math.Min(step, target - output));
            samples[i] = (short)output;
        }
        return samples;
    }

    private void Reply(DeviceDriver.ResponseType type, byte[] fields)
    {
        Reply(new byte[] { 0, (byte)type }.Concat(fields).ToArray());
    }

    /// <summary>
    /// Five characters, as the device classes read a field: right-aligned, cut to fit.
    /// </summary>
    private static byte[] Text(double value)
    {
        string text = value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
        return Encoding.ASCII.GetBytes(text.Length > 5 ? text.Substring(0, 5) : text.PadLeft(5));
    }
}
