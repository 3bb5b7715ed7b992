using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// The pulse generator (id 64). PulseGenerator and its sweep settings cannot be built here (their
/// field initializers and limits parse hidden defaults), so these tests send the commands it would
/// send, built with the CommandBuffer it uses, through the DeviceHost the program opens, and read
/// the replies in the format its receive handler reads; and they check what runs without an
/// instance: its static setup, its limits' resource and the duty-cycle bar.
/// </summary>
public class PulseGeneratorTests
{
    private const double Tick = 8.333333333333334;

    private static int serial;

    private sealed class Link : IDisposable
    {
        private readonly SimulatedDevice device;
        public readonly DeviceHost Host;

        public Link()
        {
            device = new SimulatedPulseGenerator(64, "Simulated device", "TST-64-" + Interlocked.Increment(ref serial));
            SimulatedDevice.Plug(device);
            Host = new DeviceHost(DeviceHost.Enumerate(ServerSelection.ServiceGuid).Single(m => m.GetAuthor() == device.Path));
        }

        public void Send(PulseGenerator.Command command, Action<CommandBuffer> write = null)
        {
            using (var packet = new CommandBuffer(command, (short)0))
            {
                write?.Invoke(packet);
                ArraySegment<byte> bytes = packet.ToArraySegment();
                Host.Write(bytes.Array, bytes.Offset, bytes.Count);
            }
        }

        /// <summary>
        /// The next reply, its code read off.
        /// </summary>
        public BinaryReader Next(PulseGenerator.Command expected)
        {
            byte[] buffer = new byte[65536];
            Task<int> read = Task.Run(() => Host.Read(buffer, 0, buffer.Length));
            Assert.True(read.Wait(5000), "no reply");
            var reader = new BinaryReader(new MemoryStream(buffer, 0, read.Result));
            Assert.Equal(expected, (PulseGenerator.Command)(sbyte)reader.ReadByte());
            return reader;
        }

        public float[] Info()
        {
            Send(PulseGenerator.Command.REQUEST_INFO);
            var reader = Next(PulseGenerator.Command.REQUEST_INFO);
            return Enumerable.Range(0, 6).Select(i => reader.ReadSingle()).ToArray();
        }

        public void Dispose()
        {
            Host.Dispose();
            device.Unplug();
        }
    }

    /// <summary>
    /// As ProgramWaveform writes a square pulse: on and off ticks of the 120 MHz clock, mA, 0.
    /// </summary>
    private static void Square(CommandBuffer packet, double onNs, double offNs, double milliamperes)
    {
        packet.WriteEnumAsInt32(PulseGenerator.WaveformMode.Square);
        packet.WriteDoubleAsInt32(onNs / Tick);
        packet.WriteDoubleAsInt32(offNs / Tick);
        packet.WriteDoubleAsInt32(milliamperes);
        packet.WriteInt32(0);
    }

    /// <summary>
    /// As ProgramWaveform writes a trapezoid: the single-shot flag, the multiplier when the build
    /// time was read, the width, on and off ticks of the clock divided by the multiplier, mA.
    /// </summary>
    private static void Trapezoid(CommandBuffer packet, bool singleShot, int? multiplier, double onNs, double offNs, double milliamperes)
    {
        packet.WriteEnumAsInt32(PulseGenerator.WaveformMode.Trapezoid);
        packet.WriteBool(singleShot);
        if (multiplier.HasValue)
            packet.WriteInt64AsInt32(multiplier.Value);
        packet.WriteInt64(16);
        packet.WriteDoubleAsInt32(onNs / ((multiplier ?? 8) * 1e9 / 1.2e8));
        packet.WriteDoubleAsInt32(offNs / ((multiplier ?? 8) * 1e9 / 1.2e8));
        packet.WriteDoubleAsInt32(milliamperes);
    }

    [Fact]
    public void ASquareThenATrapezoidRunAsSentAndOutOfRangeValuesAreRefused()
    {
        using (var link = new Link())
        {
            // The shortest times the settings allow, in ticks as the host rounds them down.
            link.Send(PulseGenerator.Command.SLAM, packet => Square(packet, 7500, 1500, 5000));
            float onShare = (int)(7500 / Tick) / (float)((int)(7500 / Tick) + (int)(1500 / Tick));
            float[] info = link.Info();
            Assert.Equal(onShare, info[1], 3);
            Assert.Equal(5f, info[5], 3);

            link.Send(PulseGenerator.Command.SET_CURRENT, packet => packet.WriteUInt32(600000));
            Assert.Equal(PulseGenerator.ErrorCodes.INVALID_ARGS, (PulseGenerator.ErrorCodes)link.Next(PulseGenerator.Command.INVALID).ReadInt32());
            link.Send(PulseGenerator.Command.SET_TIME, packet =>
            {
                packet.WriteDoubleAsInt32(100 / Tick);
                packet.WriteDoubleAsInt32(1500 / Tick);
            });
            Assert.Equal(PulseGenerator.ErrorCodes.TIME_OVERFLOW, (PulseGenerator.ErrorCodes)link.Next(PulseGenerator.Command.INVALID).ReadInt32());
            // Both refused values left the pulse as it was; a current in range is taken.
            info = link.Info();
            Assert.Equal(onShare, info[1], 3);
            Assert.Equal(5f, info[5], 3);
            link.Send(PulseGenerator.Command.SET_CURRENT, packet => packet.WriteUInt32(20000));
            Assert.Equal(20f, link.Info()[5], 3);

            // A trapezoid replaces it: without the multiplier field the device takes 8; with it
            // the fields that follow are read after it.
            link.Send(PulseGenerator.Command.SLAM, packet => Trapezoid(packet, false, null, 7500, 7500, 10000));
            info = link.Info();
            Assert.Equal(0.5f, info[1], 3);
            Assert.Equal(10f, info[5], 3);
            link.Send(PulseGenerator.Command.SLAM, packet => Trapezoid(packet, false, 4, 30000, 10000, 3000));
            info = link.Info();
            Assert.Equal(0.75f, info[1], 3);
            Assert.Equal(3f, info[5], 3);

            // A single shot gives its pulse and reports the trapezoid's run ended.
            link.Send(PulseGenerator.Command.SLAM, packet => Trapezoid(packet, true, null, 7500, 7500, 10000));
            var end = link.Next(PulseGenerator.Command.SLAM);
            Assert.Equal(PulseGenerator.ChannelInfo.Trapezoidal, (PulseGenerator.ChannelInfo)end.ReadInt32());
            Assert.Equal(1, end.ReadInt32());
            Assert.Equal(0f, link.Info()[5]);
        }
    }

    [Fact]
    public void ASweepSendsEachStepsSamplesCountsDownItsTimeAndEndsWithItsStepCount()
    {
        using (var link = new Link())
        {
            // The plan as PulseSweep.AppendTo writes it; this device has no edge axis (a disabled
            // one of zeros). Duty cycle 20 to 40 % in 3 steps, current 50 and 100 A.
            link.Send(PulseGenerator.Command.SLAM, packet =>
            {
                packet.WriteEnumAsInt32(PulseGenerator.WaveformMode.Sweep);
                void Axis(bool enabled, int value, int start, int end, int inc, int steps)
                {
                    packet.WriteBool(enabled);
                    foreach (int field in new[] { value, start, end, inc, steps })
                        packet.WriteInt32(field);
                }
                Axis(false, 10000, 10000, 10000, 10000, 1);
                packet.WriteEnumAsInt32(LibSlammer.SweepType.Linear);
                packet.WriteUInt32(10);
                Axis(true, 20, 20, 40, 10, 3);
                Axis(false, 0, 0, 0, 0, 1);
                Axis(true, 50000, 50000, 100000, 50000, 2);
                packet.WriteBool(false);
                packet.WriteByte(3);
                packet.WriteBool(false);
            });

            var tops = new int[6];
            var widths = new int[6];
            for (int step = 0; step < 6; step++)
            {
                var reply = link.Next(PulseGenerator.Command.MANUAL_STEP);
                Assert.Equal(step, reply.ReadInt32());
                ushort[][] channels = Enumerable.Range(0, 3).Select(c => Enumerable.Range(0, 4096).Select(i => reply.ReadUInt16()).ToArray()).ToArray();
                Assert.Equal(channels[0], channels[2]);
                ushort[] samples = channels[0];
                // Three pulses: each rises over 70 counts and dips under 50 after it.
                Assert.Equal(3, Enumerable.Range(1, 4095).Count(i => samples[i - 1] < 70 && samples[i] >= 70));
                Assert.Equal(3, Enumerable.Range(1, 4095).Count(i => samples[i - 1] >= 50 && samples[i] < 50));
                tops[step] = samples.Max();
                widths[step] = samples.Take(4096 / 3).Count(s => s >= 70);
                // The device waits: the seconds left are those of the steps still to come.
                Assert.Equal((6 - step) * 0.15f, link.Info()[3], 3);
                link.Send(PulseGenerator.Command.MANUAL_STEP);
            }

            var end = link.Next(PulseGenerator.Command.SLAM);
            Assert.Equal(PulseGenerator.ChannelInfo.Sweep, (PulseGenerator.ChannelInfo)end.ReadInt32());
            Assert.Equal(6, end.ReadInt32());

            Assert.True(widths[0] < widths[1] && widths[1] < widths[2]);
            Assert.Equal(widths.Take(3), widths.Skip(3));
            Assert.Equal(2.0, (tops[3] - 60) / (double)(tops[0] - 60), 2);
        }
    }

    [Fact]
    public void ResetParallelOutputAndDeviceInfoAreAnswered()
    {
        using (var link = new Link())
        {
            link.Send(PulseGenerator.Command.ENABLE_PARALLEL);
            Assert.Equal(1, link.Next(PulseGenerator.Command.ENABLE_PARALLEL).ReadInt32());
            link.Send(PulseGenerator.Command.SLAM, packet => Square(packet, 10000, 10000, 5000));
            link.Send(PulseGenerator.Command.ENABLE_PARALLEL);
            Assert.Equal(0, link.Next(PulseGenerator.Command.ENABLE_PARALLEL).ReadInt32());

            link.Send(PulseGenerator.Command.RESET_DEVICE);
            link.Next(PulseGenerator.Command.RESET_DEVICE);
            Assert.Equal(0f, link.Info()[5]);

            link.Send(PulseGenerator.Command.REQUEST_DEVICE_INFO);
            var reply = link.Next(PulseGenerator.Command.REQUEST_DEVICE_INFO);
            Assert.Equal(900, reply.ReadInt32());
            Assert.Equal(8, reply.ReadInt32());
        }
    }

    [Fact]
    public void TheTrapezoidOffersElevenRiseTimesAndTheLimitsResourceShipsUnderItsHiddenName()
    {
        string[] names = new PulseGenerator.RiseTimeConverter().GetStandardValues(null).Cast<string>().ToArray();
        Assert.Equal(11, names.Length);
        for (int index = 0; index < names.Length; index++)
        {
            var selection = new PulseGenerator.TrapezoidSettings.RiseTimeSelection { Value = names[index] };
            Assert.Equal(index, Array.FindIndex(names, selection.Matches));
        }
        Assert.Equal(StringTable.Lookup(1354063133), LocalizedText.GetText01());
        Assert.Equal(StringTable.Lookup(1354062375), LocalizedText.GetText15());
    }

    [Fact]
    public void TheDutyCycleBarFillsItsShareOfItsWidth()
    {
        using (var bar = new LevelProgressBar { Size = new Size(102, 22), Maximum = 25, Value = 20 })
        using (var bitmap = new Bitmap(102, 22))
        {
            bar.BackColor = Color.Goldenrod;
            bar.ForeColor = Color.Gold;
            bar.DrawToBitmap(bitmap, new Rectangle(0, 0, 102, 22));
            // 20 of 25 fills 80 of the 100 pixels inside the border with the bands' gradient; the
            // rest stays the plain back colour.
            Assert.Equal(80, bar.GetFillBounds().Width);
            Assert.NotEqual(Color.Goldenrod.ToArgb(), bitmap.GetPixel(75, 12).ToArgb());
            Assert.Equal(Color.Goldenrod.ToArgb(), bitmap.GetPixel(85, 12).ToArgb());
        }
    }
}
