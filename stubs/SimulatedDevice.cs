// Stand-in for the hardware: simulated USB devices of the program's vendor (id 30890), one per
// product id the program supports, on a simulated bus that DeviceHost enumerates and opens.
// A device gets every packet a device class writes in Receive, and pushes its replies into the
// read path of the open DeviceHosts with Reply, one transfer each. This base decodes nothing and
// answers nothing; a device that decodes its commands derives from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

internal class SimulatedDevice
{
    private static readonly List<SimulatedDevice> bus = new List<SimulatedDevice>
    {
        new SimulatedPulseController(33, "Simulated device", "SIM-33-0001"),
        new SimulatedPulseGenerator(64, "Simulated device", "SIM-64-0001"),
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


/// <summary>
/// The pulse controller, id 33 (PulseController). A command is a byte of
/// PulseController.DeviceCommand and little-endian fields. It takes SET_CURRENT (uint mA),
/// SET_TIME (int on, off, rise and fall ticks of its 120 MHz clock) and SLAM with a mode: None
/// stops, Square starts the square pulse sent with it (mA and the four tick counts), Sweep the
/// sweep plan sent with it (PulseSweep.AppendTo). A value out of its range (25 A; on time 1 us to
/// 100 ms, off time 1 us to 10 s, rise and fall 1 tick to 100 us) is refused with INVALID and
/// INVALID_ARGS or TIME_OVERFLOW and the matching LS code; the output stays as it was. HANDSHAKE
/// and REQUEST_INFO get the info reply (see Info). A sweep takes the steps of the plan one after
/// the other, frequency fastest and current slowest: each ends with MANUAL_STEP and its index,
/// REQUEST_SNAPSHOT gets the step's samples (see Snapshot), and MANUAL_STEP goes on to the next
/// step, or after the last one ends the run with SLAM, Completed and the count of steps.
/// RESET_DEVICE stops the output without a reply.
/// </summary>
internal sealed class SimulatedPulseController : SimulatedDevice
{
    internal const int Samples = 4096;
    internal const int BaseLevel = 60;
    private const int StepMilliseconds = 150;
    private const uint MaxMilliamperes = 25000;
    private const double FullScaleAmperes = 31.25;

    private readonly object sync = new object();
    private PulseController.OutputMode mode;
    private uint milliamperes;
    private int[] ticks = { 120, 120, 1, 1 };
    private DateTime started;
    private int run;
    private Axis[] plan;
    private int pulses = 5;
    private int step;
    private bool waiting;

    public SimulatedPulseController(int productId, string product, string serial) : base(productId, product, serial)
    {
    }

    /// <summary>
    /// One axis of a sweep plan, in hertz, percent, nanoseconds or milliamperes; a disabled axis
    /// stays at its value.
    /// </summary>
    internal sealed class Axis
    {
        public bool Enabled;
        public double Value;
        public double Start;
        public double End;
        public double Inc;
        public int Steps;
        public bool Logarithmic;
        public uint Decade;

        public double At(int index)
        {
            if (!Enabled)
            {
                return Value;
            }
            return Logarithmic ? Start * Math.Pow(10, (double)index / Decade) : Start + index * Inc;
        }
    }

    public override void Receive(byte[] packet)
    {
        using (BinaryReader reader = new BinaryReader(new MemoryStream(packet)))
        {
            lock (sync)
            {
                switch ((PulseController.DeviceCommand)reader.ReadByte())
                {
                    case PulseController.DeviceCommand.HANDSHAKE:
                    case PulseController.DeviceCommand.REQUEST_INFO:
                        Info();
                        break;
                    case PulseController.DeviceCommand.RESET_DEVICE:
                        Stop();
                        break;
                    case PulseController.DeviceCommand.SET_CURRENT:
                        uint current = reader.ReadUInt32();
                        if (Accept(current, ticks))
                        {
                            milliamperes = current;
                        }
                        break;
                    case PulseController.DeviceCommand.SET_TIME:
                        int[] times = ReadTicks(reader);
                        if (Accept(milliamperes, times))
                        {
                            ticks = times;
                        }
                        break;
                    case PulseController.DeviceCommand.SLAM:
                        Start((PulseController.OutputMode)reader.ReadInt32(), reader);
                        break;
                    case PulseController.DeviceCommand.REQUEST_SNAPSHOT:
                        Snapshot();
                        break;
                    case PulseController.DeviceCommand.MANUAL_STEP:
                        if (mode == PulseController.OutputMode.Sweep && waiting)
                        {
                            waiting = false;
                            if (++step < plan.Aggregate(1, (count, axis) => count * Math.Max(axis.Steps, 1)))
                            {
                                RunStep();
                            }
                            else
                            {
                                Stop();
                                Send(PulseController.DeviceCommand.SLAM, writer => { writer.Write((int)PulseController.FaultCode.Completed); writer.Write(step); });
                            }
                        }
                        break;
                }
            }
        }
    }

    private void Start(PulseController.OutputMode next, BinaryReader reader)
    {
        if (next == PulseController.OutputMode.Square)
        {
            uint current = reader.ReadUInt32();
            int[] times = ReadTicks(reader);
            if (!Accept(current, times))
            {
                return;
            }
            milliamperes = current;
            ticks = times;
        }
        else if (next == PulseController.OutputMode.Sweep)
        {
            Axis frequency = ReadAxis(reader);
            frequency.Logarithmic = reader.ReadInt32() == (int)LibSlammer.SweepType.Logarithmic;
            frequency.Decade = reader.ReadUInt32();
            Axis[] axes = { frequency, ReadAxis(reader), ReadAxis(reader), ReadAxis(reader) };
            reader.ReadBoolean();
            int count = reader.ReadByte();
            Axis current = axes[3];
            if (Math.Max(current.Value, Math.Max(current.Start, current.End)) > MaxMilliamperes)
            {
                Refuse(PulseController.UsbErrorCodes.INVALID_ARGS, PulseController.LSErrorCode.LS_ERROR_INVALID_ARGS);
                return;
            }
            plan = axes;
            pulses = Math.Max(count, 1);
        }
        Stop();
        mode = next;
        started = DateTime.Now;
        if (mode == PulseController.OutputMode.Sweep)
        {
            step = 0;
            RunStep();
        }
    }

    private void Stop()
    {
        mode = PulseController.OutputMode.None;
        waiting = false;
        run++;
    }

    /// <summary>
    /// The step takes its time, then the device tells it is done and waits.
    /// </summary>
    private void RunStep()
    {
        int current = run;
        Task.Delay(StepMilliseconds).ContinueWith(task =>
        {
            lock (sync)
            {
                if (run == current && mode == PulseController.OutputMode.Sweep)
                {
                    waiting = true;
                    Send(PulseController.DeviceCommand.MANUAL_STEP, writer => writer.Write(step));
                }
            }
        });
    }

    private bool Accept(uint current, int[] times)
    {
        if (current > MaxMilliamperes)
        {
            Refuse(PulseController.UsbErrorCodes.INVALID_ARGS, PulseController.LSErrorCode.LS_ERROR_INVALID_ARGS);
            return false;
        }
        if (times[0] < 120 || times[0] > 12000000 || times[1] < 120 || times[1] > 1200000000 || times[2] < 1 || times[2] > 12000 || times[3] < 1 || times[3] > 12000)
        {
            Refuse(PulseController.UsbErrorCodes.TIME_OVERFLOW, PulseController.LSErrorCode.LS_ERROR_TIME_LIMIT);
            return false;
        }
        return true;
    }

    private void Refuse(PulseController.UsbErrorCodes error, PulseController.LSErrorCode code)
    {
        Send(PulseController.DeviceCommand.INVALID, writer => { writer.Write((int)error); writer.Write((int)code); });
    }

    /// <summary>
    /// The output of the running step of a sweep, else of the square pulse: its current, the share
    /// of its period that it is on (rise and fall counting half), the share its rising edge takes,
    /// and its frequency.
    /// </summary>
    private void Output(out double current, out double onShare, out double edgeShare, out double hertz)
    {
        if (mode == PulseController.OutputMode.Sweep)
        {
            double[] values = At(plan, step);
            hertz = values[0];
            onShare = values[1] / 100;
            edgeShare = values[2] * 1e-9 * hertz;
            current = values[3];
            return;
        }
        double period = ticks.Sum();
        current = milliamperes;
        onShare = (ticks[0] + (ticks[2] + ticks[3]) / 2.0) / period;
        edgeShare = ticks[2] / period;
        hertz = 120000000 / period;
    }

    /// <summary>
    /// Six floats: the strain the output's current gives at the top of a pulse (V, on the
    /// snapshot's 2.5 V scale), the on and off shares of its period, the seconds it has run, the
    /// pulses it has given and its current (A); the last three are 0 while it is off.
    /// </summary>
    private void Info()
    {
        Output(out double current, out double onShare, out double edgeShare, out double hertz);
        bool running = mode != PulseController.OutputMode.None;
        double seconds = running ? (DateTime.Now - started).TotalSeconds : 0;
        Send(PulseController.DeviceCommand.REQUEST_INFO, writer =>
        {
            writer.Write((float)((BaseLevel + High(current, FullScaleAmperes)) * 2.5 / 4095));
            writer.Write((float)onShare);
            writer.Write((float)(1 - onShare));
            writer.Write((float)seconds);
            writer.Write((float)Math.Floor(seconds * hertz));
            writer.Write((float)(running ? current / 1000 : 0));
        });
    }

    /// <summary>
    /// The step's index and three channels of 4096 12-bit samples, one channel after the other,
    /// each holding the output's pulses (as many as the plan's pulses a step) spread over the
    /// window: from a level of 60 counts each rises over its edge to a top that follows the
    /// current, stays there for its on share of the period, and falls to an undershoot a quarter
    /// as deep for half of the rest.
    /// </summary>
    private void Snapshot()
    {
        Output(out double current, out double onShare, out double edgeShare, out double hertz);
        ushort[] samples = Pulses(pulses, onShare, edgeShare, High(current, FullScaleAmperes));
        Send(PulseController.DeviceCommand.GOT_SNAPSHOT, writer =>
        {
            writer.Write(step);
            for (int channel = 0; channel < 3; channel++)
            {
                foreach (ushort sample in samples)
                {
                    writer.Write(sample);
                }
            }
        });
    }

    internal static ushort[] Pulses(int pulses, double onShare, double edgeShare, double high)
    {
        int period = Samples / pulses;
        int on = Math.Min(Math.Max((int)Math.Round(onShare * period), 1), period - 1);
        int rise = Math.Min(Math.Max((int)Math.Round(edgeShare * period), 1), on);
        ushort[] samples = new ushort[Samples];
        for (int i = 0; i < Samples; i++)
        {
            int position = i % period;
            double level = position < rise ? BaseLevel + high * (position + 1) / rise
                : position < on ? BaseLevel + high
                : position < on + (period - on) / 2 ? BaseLevel - high / 4
                : BaseLevel;
            samples[i] = (ushort)Math.Min(Math.Max(level, 0), 4095);
        }
        return samples;
    }

    /// <summary>
    /// How many counts a current (mA) lifts the top of a pulse, on a scale of the full-scale
    /// current.
    /// </summary>
    internal static double High(double current, double fullScaleAmperes)
    {
        return current / 1000 / fullScaleAmperes * (4095 - BaseLevel);
    }

    /// <summary>
    /// Its value at a step of the plan for each axis, the fastest axis first.
    /// </summary>
    internal static double[] At(Axis[] plan, int step)
    {
        double[] values = new double[plan.Length];
        for (int axis = 0; axis < plan.Length; axis++)
        {
            int steps = Math.Max(plan[axis].Steps, 1);
            values[axis] = plan[axis].At(step % steps);
            step /= steps;
        }
        return values;
    }

    private static int[] ReadTicks(BinaryReader reader)
    {
        return new[] { reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32() };
    }

    internal static Axis ReadAxis(BinaryReader reader)
    {
        return new Axis
        {
            Enabled = reader.ReadBoolean(),
            Value = reader.ReadInt32(),
            Start = reader.ReadInt32(),
            End = reader.ReadInt32(),
            Inc = reader.ReadInt32(),
            Steps = reader.ReadInt32()
        };
    }

    private void Send(PulseController.DeviceCommand code, Action<BinaryWriter> write)
    {
        MemoryStream stream = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            writer.Write((byte)code);
            write(writer);
        }
        Reply(stream.ToArray());
    }
}

/// <summary>
/// The pulse generator, id 64 (PulseGenerator). A command is a byte of PulseGenerator.Command and
/// little-endian fields. SLAM with a mode starts a waveform: Square with its on and off ticks of
/// the 120 MHz clock, its current and its offset current (mA); Trapezoid with the single-shot flag,
/// the clock multiplier (when the host sends it; else 8), the ramp width (the rise takes half of it
/// in ticks of the multiplied clock), the on and off ticks of that clock and the current; TestPattern
/// with the single-shot flag, giving the last trapezoid; Sweep with the sweep plan
/// (PulseSweep.AppendTo); None stops. SET_CURRENT, SET_CURRENT_OFFSET (mA) and SET_TIME (on and
/// off ticks of a square) change the pulse. A value out of range (500 A; on time 7.5 us to 100 ms,
/// off time 1.5 us to 10 s, a tick's slack below) is refused with INVALID and INVALID_ARGS or
/// TIME_OVERFLOW; the output stays as it was. REQUEST_INFO gets the info reply (see Info),
/// REQUEST_DEVICE_INFO the period and multiplier of its timing; RESET_DEVICE stops and says so;
/// ENABLE_PARALLEL answers 1 while the output is off and 0 while it runs. A single shot gives its
/// pulse and ends with SLAM, its ChannelInfo and 1. A sweep takes the steps of the plan one after
/// the other, frequency fastest and current slowest: each ends with MANUAL_STEP, its index and its
/// samples (three channels of SimulatedPulseController.Pulses), and MANUAL_STEP goes on to the next
/// step, or after the last one ends the run with SLAM, Sweep and the count of steps.
/// </summary>
internal sealed class SimulatedPulseGenerator : SimulatedDevice
{
    private const int StepMilliseconds = 150;
    private const uint MaxMilliamperes = 500000;
    private const double FullScaleAmperes = 625;
    private const double TickNanoseconds = 1e9 / 1.2e8;

    private readonly object sync = new object();
    private PulseGenerator.WaveformMode mode;
    private uint milliamperes;
    private uint offset;
    private int[] square = { 900, 180 };
    private int[] trapezoid = { 113, 23 };
    private int multiplier = 8;
    private long width = 8;
    private DateTime started;
    private int run;
    private SimulatedPulseController.Axis[] plan;
    private int pulses = 5;
    private int step;
    private bool waiting;

    public SimulatedPulseGenerator(int productId, string product, string serial) : base(productId, product, serial)
    {
    }

    public override void Receive(byte[] packet)
    {
        using (BinaryReader reader = new BinaryReader(new MemoryStream(packet)))
        {
            lock (sync)
            {
                switch ((PulseGenerator.Command)reader.ReadByte())
                {
                    case PulseGenerator.Command.REQUEST_INFO:
                        Info();
                        break;
                    case PulseGenerator.Command.REQUEST_DEVICE_INFO:
                        Send(PulseGenerator.Command.REQUEST_DEVICE_INFO, writer => { writer.Write(900); writer.Write(8); });
                        break;
                    case PulseGenerator.Command.RESET_DEVICE:
                        Stop();
                        Send(PulseGenerator.Command.RESET_DEVICE, writer => { });
                        break;
                    case PulseGenerator.Command.ENABLE_PARALLEL:
                        Send(PulseGenerator.Command.ENABLE_PARALLEL, writer => writer.Write(mode == PulseGenerator.WaveformMode.None ? 1 : 0));
                        break;
                    case PulseGenerator.Command.SET_CURRENT:
                        uint current = reader.ReadUInt32();
                        if (Accept(current + offset))
                        {
                            milliamperes = current;
                        }
                        break;
                    case PulseGenerator.Command.SET_CURRENT_OFFSET:
                        uint added = reader.ReadUInt32();
                        if (Accept(milliamperes + added))
                        {
                            offset = added;
                        }
                        break;
                    case PulseGenerator.Command.SET_TIME:
                        int[] times = { reader.ReadInt32(), reader.ReadInt32() };
                        if (Accept(times, TickNanoseconds))
                        {
                            square = times;
                        }
                        break;
                    case PulseGenerator.Command.SLAM:
                        Start((PulseGenerator.WaveformMode)reader.ReadInt32(), reader, packet.Length);
                        break;
                    case PulseGenerator.Command.MANUAL_STEP:
                        if (mode == PulseGenerator.WaveformMode.Sweep && waiting)
                        {
                            waiting = false;
                            if (++step < Steps())
                            {
                                RunStep();
                            }
                            else
                            {
                                Stop();
                                Send(PulseGenerator.Command.SLAM, writer => { writer.Write((int)PulseGenerator.ChannelInfo.Sweep); writer.Write(step); });
                            }
                        }
                        break;
                }
            }
        }
    }

    private void Start(PulseGenerator.WaveformMode next, BinaryReader reader, int length)
    {
        bool singleShot = false;
        if (next == PulseGenerator.WaveformMode.Square)
        {
            int[] times = { reader.ReadInt32(), reader.ReadInt32() };
            uint current = (uint)reader.ReadInt32();
            uint currentOffset = (uint)reader.ReadInt32();
            if (!Accept(current + currentOffset) || !Accept(times, TickNanoseconds))
            {
                return;
            }
            square = times;
            milliamperes = current;
            offset = currentOffset;
        }
        else if (next == PulseGenerator.WaveformMode.Trapezoid)
        {
            singleShot = reader.ReadBoolean();
            // The multiplier goes only from a host that read the firmware's build time: the
            // command is then 4 bytes longer.
            int taken = length == 30 ? reader.ReadInt32() : 8;
            long ramp = reader.ReadInt64();
            int[] times = { reader.ReadInt32(), reader.ReadInt32() };
            uint current = (uint)reader.ReadInt32();
            if (!Accept(current + offset) || !Accept(times, TickNanoseconds * Math.Max(taken, 1)))
            {
                return;
            }
            multiplier = Math.Max(taken, 1);
            width = Math.Max(ramp, 2);
            trapezoid = times;
            milliamperes = current;
        }
        else if (next == PulseGenerator.WaveformMode.TestPattern)
        {
            singleShot = reader.ReadBoolean();
        }
        else if (next == PulseGenerator.WaveformMode.Sweep)
        {
            SimulatedPulseController.Axis frequency = SimulatedPulseController.ReadAxis(reader);
            frequency.Logarithmic = reader.ReadInt32() == (int)LibSlammer.SweepType.Logarithmic;
            frequency.Decade = reader.ReadUInt32();
            SimulatedPulseController.Axis[] axes = { frequency, SimulatedPulseController.ReadAxis(reader), SimulatedPulseController.ReadAxis(reader), SimulatedPulseController.ReadAxis(reader) };
            reader.ReadBoolean();
            int count = reader.ReadByte();
            SimulatedPulseController.Axis current = axes[3];
            if (!Accept((uint)Math.Max(current.Value, Math.Max(current.Start, current.End))))
            {
                return;
            }
            plan = axes;
            pulses = Math.Max(count, 1);
        }
        Stop();
        mode = next;
        started = DateTime.Now;
        if (mode == PulseGenerator.WaveformMode.Sweep)
        {
            step = 0;
            RunStep();
        }
        else if (singleShot)
        {
            Stop();
            Send(PulseGenerator.Command.SLAM, writer => { writer.Write((int)PulseGenerator.ChannelInfo.Trapezoidal); writer.Write(1); });
        }
    }

    private void Stop()
    {
        mode = PulseGenerator.WaveformMode.None;
        waiting = false;
        run++;
    }

    private int Steps()
    {
        return plan.Aggregate(1, (count, axis) => count * Math.Max(axis.Steps, 1));
    }

    /// <summary>
    /// The step takes its time, then the device sends its samples and waits.
    /// </summary>
    private void RunStep()
    {
        int current = run;
        Task.Delay(StepMilliseconds).ContinueWith(task =>
        {
            lock (sync)
            {
                if (run == current && mode == PulseGenerator.WaveformMode.Sweep)
                {
                    waiting = true;
                    Output(out double milliamps, out double onShare, out double edgeShare, out double hertz);
                    ushort[] samples = SimulatedPulseController.Pulses(pulses, onShare, edgeShare, SimulatedPulseController.High(milliamps, FullScaleAmperes));
                    Send(PulseGenerator.Command.MANUAL_STEP, writer =>
                    {
                        writer.Write(step);
                        for (int channel = 0; channel < 3; channel++)
                        {
                            foreach (ushort sample in samples)
                            {
                                writer.Write(sample);
                            }
                        }
                    });
                }
            }
        });
    }

    private bool Accept(uint current)
    {
        if (current > MaxMilliamperes)
        {
            Refuse(PulseGenerator.ErrorCodes.INVALID_ARGS);
            return false;
        }
        return true;
    }

    /// <summary>
    /// On and off ticks of the given length, each allowed a tick's slack below its minimum for the
    /// host's rounding down.
    /// </summary>
    private bool Accept(int[] times, double tick)
    {
        double on = times[0] * tick;
        double off = times[1] * tick;
        if (on + tick < 7500 || on > 1e8 || off + tick < 1500 || off > 1e10)
        {
            Refuse(PulseGenerator.ErrorCodes.TIME_OVERFLOW);
            return false;
        }
        return true;
    }

    private void Refuse(PulseGenerator.ErrorCodes error)
    {
        Send(PulseGenerator.Command.INVALID, writer => writer.Write((int)error));
    }

    /// <summary>
    /// The output of the running step of a sweep, else of the square or trapezoid pulse: its
    /// current (mA, the offset added), the share of its period that it is on, the share its
    /// rising edge takes, and its frequency.
    /// </summary>
    private void Output(out double current, out double onShare, out double edgeShare, out double hertz)
    {
        if (mode == PulseGenerator.WaveformMode.Sweep)
        {
            double[] values = SimulatedPulseController.At(plan, step);
            hertz = values[0];
            onShare = values[1] / 100;
            edgeShare = values[2] * 1e-9 * hertz;
            current = values[3];
            return;
        }
        bool isSquare = mode == PulseGenerator.WaveformMode.Square;
        int[] ticks = isSquare ? square : trapezoid;
        double period = ticks[0] + ticks[1];
        current = milliamperes + offset;
        onShare = ticks[0] / period;
        edgeShare = isSquare ? 1 / period : width / 2.0 / period;
        hertz = 1e9 / (period * TickNanoseconds * (isSquare ? 1 : multiplier));
    }

    /// <summary>
    /// Six floats: the strain the output's current gives at the top of a pulse (V, on the
    /// snapshot's 2.5 V scale), the on and off shares of its period, the seconds left of a sweep,
    /// the pulses it has given and its current (A); the last two are 0 while it is off.
    /// </summary>
    private void Info()
    {
        Output(out double current, out double onShare, out double edgeShare, out double hertz);
        bool running = mode != PulseGenerator.WaveformMode.None;
        bool sweep = mode == PulseGenerator.WaveformMode.Sweep;
        double seconds = running ? (DateTime.Now - started).TotalSeconds : 0;
        Send(PulseGenerator.Command.REQUEST_INFO, writer =>
        {
            writer.Write((float)((SimulatedPulseController.BaseLevel + SimulatedPulseController.High(current, FullScaleAmperes)) * 2.5 / 4095));
            writer.Write((float)onShare);
            writer.Write((float)(1 - onShare));
            writer.Write((float)(sweep ? (Steps() - step) * StepMilliseconds / 1000.0 : 0));
            writer.Write((float)(sweep ? step * pulses : Math.Floor(seconds * hertz)));
            writer.Write((float)(running ? current / 1000 : 0));
        });
    }

    private void Send(PulseGenerator.Command code, Action<BinaryWriter> write)
    {
        MemoryStream stream = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            writer.Write((byte)code);
            write(writer);
        }
        Reply(stream.ToArray());
    }
}
