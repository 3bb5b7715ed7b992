using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnitsNet;
using Xunit;

/// <summary>
/// The pulse controller (id 33). PulseController, PulseSweep and SweepScanner cannot be built here
/// (their field initializers parse hidden defaults), so these tests send the commands they would
/// send, built with the CommandBuffer they use, through the DeviceHost the program opens, and read
/// the replies in the format their receive handler reads.
/// </summary>
public class PulseControllerTests
{
    private static int serial;

    private sealed class Link : IDisposable
    {
        private readonly SimulatedDevice device;
        public readonly DeviceHost Host;

        public Link()
        {
            device = new SimulatedPulseController(33, "Simulated device", "TST-33-" + Interlocked.Increment(ref serial));
            SimulatedDevice.Plug(device);
            Host = new DeviceHost(DeviceHost.Enumerate(ServerSelection.ServiceGuid).Single(m => m.GetAuthor() == device.Path));
        }

        public void Send(PulseController.DeviceCommand command, Action<CommandBuffer> write = null)
        {
            using (var packet = new CommandBuffer(command, 0))
            {
                write?.Invoke(packet);
                ArraySegment<byte> bytes = packet.ToArraySegment();
                Host.Write(bytes.Array, bytes.Offset, bytes.Count);
            }
        }

        /// <summary>
        /// The next reply, its code read off.
        /// </summary>
        public BinaryReader Next(PulseController.DeviceCommand expected)
        {
            byte[] buffer = new byte[65536];
            Task<int> read = Task.Run(() => Host.Read(buffer, 0, buffer.Length));
            Assert.True(read.Wait(5000), "no reply");
            var reader = new BinaryReader(new MemoryStream(buffer, 0, read.Result));
            Assert.Equal(expected, (PulseController.DeviceCommand)(sbyte)reader.ReadByte());
            return reader;
        }

        public void Dispose()
        {
            Host.Dispose();
            device.Unplug();
        }
    }

    /// <summary>
    /// As PulseSettings writes a square pulse: mA, then on, off, rise and fall in 120 MHz ticks.
    /// </summary>
    private static void Square(CommandBuffer packet, double amperes, double onNs, double offNs, double edgeNs)
    {
        packet.WriteUInt32((uint)ElectricCurrent.FromAmperes(amperes).Milliamperes);
        foreach (double ns in new[] { onNs, offNs, edgeNs, edgeNs })
            packet.WriteDoubleAsInt32(ns * 0.000000001 / 8.3333331346580045E-09);
    }

    private static float[] Info(Link link)
    {
        link.Send(PulseController.DeviceCommand.REQUEST_INFO);
        var reader = link.Next(PulseController.DeviceCommand.REQUEST_INFO);
        return Enumerable.Range(0, 6).Select(i => reader.ReadSingle()).ToArray();
    }

    [Fact]
    public void ASquarePulseRunsAsSentAndOutOfRangeValuesAreRefusedWithTheirCodes()
    {
        using (var link = new Link())
        {
            link.Send(PulseController.DeviceCommand.SLAM, packet =>
            {
                packet.WriteEnumAsInt32(PulseController.OutputMode.Square);
                Square(packet, 5, 10000, 10000, 1000);
            });
            float[] info = Info(link);
            // On share: (on + half of rise and fall) / period = (1200 + 120) / 2640.
            Assert.Equal(0.5f, info[1], 3);
            Assert.Equal(5f, info[5], 3);

            link.Send(PulseController.DeviceCommand.SET_CURRENT, packet => packet.WriteUInt32(30000));
            var refusal = link.Next(PulseController.DeviceCommand.INVALID);
            Assert.Equal(PulseController.UsbErrorCodes.INVALID_ARGS, (PulseController.UsbErrorCodes)refusal.ReadInt32());
            Assert.Equal(PulseController.LSErrorCode.LS_ERROR_INVALID_ARGS, (PulseController.LSErrorCode)refusal.ReadInt32());

            link.Send(PulseController.DeviceCommand.SET_TIME, packet =>
            {
                foreach (int ticks in new[] { 1200, 1200, 120, 0 })
                    packet.WriteInt32(ticks);
            });
            refusal = link.Next(PulseController.DeviceCommand.INVALID);
            Assert.Equal(PulseController.UsbErrorCodes.TIME_OVERFLOW, (PulseController.UsbErrorCodes)refusal.ReadInt32());
            Assert.Equal(PulseController.LSErrorCode.LS_ERROR_TIME_LIMIT, (PulseController.LSErrorCode)refusal.ReadInt32());

            // Both refused values left the pulse as it was; a current in range is taken.
            Assert.Equal(5f, Info(link)[5], 3);
            link.Send(PulseController.DeviceCommand.SET_CURRENT, packet => packet.WriteUInt32(2000));
            Assert.Equal(2f, Info(link)[5], 3);

            link.Send(PulseController.DeviceCommand.SLAM, packet => packet.WriteEnumAsInt32(PulseController.OutputMode.None));
            Assert.Equal(0f, Info(link)[5]);
        }
    }

    [Fact]
    public void ASweepStepsThroughItsPlanGivingEachStepsPulsesAndEndsCompleted()
    {
        using (var link = new Link())
        {
            // The plan as PulseSweep.AppendTo writes it: frequency, duty cycle, edge, current (each
            // enabled, value, start, end, inc, steps; frequency then its type and decade), then
            // manual, pulses a step and repeat. Duty cycle 20 to 40 % in 3 steps, current 2 and 4 A.
            link.Send(PulseController.DeviceCommand.SLAM, packet =>
            {
                packet.WriteEnumAsInt32(PulseController.OutputMode.Sweep);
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
                Axis(false, 1000, 1000, 1000, 100, 1);
                Axis(true, 2000, 2000, 4000, 2000, 2);
                packet.WriteBool(false);
                packet.WriteByte(3);
                packet.WriteBool(false);
            });

            var tops = new int[6];
            var widths = new int[6];
            for (int step = 0; step < 6; step++)
            {
                Assert.Equal(step, link.Next(PulseController.DeviceCommand.MANUAL_STEP).ReadInt32());
                link.Send(PulseController.DeviceCommand.REQUEST_SNAPSHOT);
                var snapshot = link.Next(PulseController.DeviceCommand.GOT_SNAPSHOT);
                Assert.Equal(step, snapshot.ReadInt32());
                ushort[][] channels = Enumerable.Range(0, 3).Select(c => Enumerable.Range(0, 4096).Select(i => snapshot.ReadUInt16()).ToArray()).ToArray();
                Assert.Equal(channels[0], channels[2]);
                ushort[] samples = channels[0];
                // Three pulses: each rises over 70 counts and dips under 50 after it.
                Assert.Equal(3, Enumerable.Range(1, 4095).Count(i => samples[i - 1] < 70 && samples[i] >= 70));
                Assert.Equal(3, Enumerable.Range(1, 4095).Count(i => samples[i - 1] >= 50 && samples[i] < 50));
                tops[step] = samples.Max();
                widths[step] = samples.Take(4096 / 3).Count(s => s >= 70);
                link.Send(PulseController.DeviceCommand.MANUAL_STEP);
            }

            var end = link.Next(PulseController.DeviceCommand.SLAM);
            Assert.Equal(PulseController.FaultCode.Completed, (PulseController.FaultCode)end.ReadInt32());
            Assert.Equal(6, end.ReadInt32());

            // Duty cycle is the fastest axis: the pulses widen within a current, and the top of
            // the second current's pulses is about twice the first's.
            Assert.True(widths[0] < widths[1] && widths[1] < widths[2]);
            Assert.Equal(widths.Take(3), widths.Skip(3));
            Assert.Equal(tops[0], tops[2]);
            Assert.Equal(2.0, (tops[3] - 60) / (double)(tops[0] - 60), 2);
        }
    }

    [Fact]
    public void TheDutyCycleConverterTakesABareNumberInPercent()
    {
        var converter = new RatioConverter();
        Assert.Equal(Ratio.FromPercent(12.5), converter.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, "12.5"));
        Assert.Equal(Ratio.FromPercent(50), converter.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, "50 %"));
    }
}
