using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

public class DeviceTests
{
    /// <summary>
    /// Gives each recording device its own serial number. Interlocked keeps the numbers distinct
    /// when tests run on several threads.
    /// </summary>
    private static int serial;

    /// <summary>
    /// A simulated device of the test's own that keeps the packets it is sent and replies when
    /// told to.
    /// </summary>
    private sealed class RecordingDevice : SimulatedDevice
    {
        public readonly BlockingCollection<byte[]> Packets = new BlockingCollection<byte[]>();

        public RecordingDevice(int productId, string product = "Test device")
            : base(productId, product, "TST-" + productId + "-" + Interlocked.Increment(ref serial))
        {
        }

        /// <summary>
        /// Packets are queued so the test thread can take them with a timeout.
        /// </summary>
        public override void Receive(byte[] packet) => Packets.Add(packet);

        public void Send(byte[] reply) => Reply(reply);
    }

    private static RecordingDevice Plug(int productId, string product = "Test device")
    {
        var device = new RecordingDevice(productId, product);
        SimulatedDevice.Plug(device);
        return device;
    }

    [Fact]
    public void DiscoveryListsTheAttachedDevicesByPathAndProductIdAndDropsOnesUnplugged()
    {
        var devices = ServerSelection.DiscoverAll();
        // These devices are attached before any test. Each one's port is its product id and its
        // device id is its path.
        foreach (int productId in new[] { 33, 64, 2, 3, 4, 34, 35 })
        {
            var attached = SimulatedDevice.GetAttached().Single(d => d.ProductId == productId);
            Assert.Equal(productId, devices[attached.Path].GetPort());
            Assert.Equal(attached.Path, devices[attached.Path].GetDeviceId());
        }

        var extra = Plug(34);
        Assert.True(ServerSelection.DiscoverAll().ContainsKey(extra.Path));
        extra.Unplug();
        // A pass stamps what it finds with Environment.TickCount, so the next pass must come at a
        // later tick to tell the devices it no longer finds.
        Thread.Sleep(20);
        Assert.False(ServerSelection.DiscoverAll().ContainsKey(extra.Path));
    }

    [Fact]
    public void CreateClientPicksTheClassByProductId()
    {
        var other = Plug(2, "Other product");
        var unknown = Plug(99);
        try
        {
            var devices = ServerSelection.DiscoverAll();
            // The first match is the device already attached, not the extra one this test plugs.
            string PathOf(int productId) => SimulatedDevice.GetAttached().First(d => d.ProductId == productId).Path;
            using (var device = devices[PathOf(34)].CreateClient())
                Assert.IsType<DeviceLink>(device);
            using (var device = devices[PathOf(35)].CreateClient())
                Assert.IsType<StatusReporter>(device);
            // Id 2 is a waveform driver only under the product name CreateClient compares with.
            using (var device = devices[PathOf(2)].CreateClient())
                Assert.IsType<WaveformDriver>(device);
            using (var device = devices[other.Path].CreateClient())
                Assert.IsType<FirmwareFlasher>(device);
            // An unknown product id yields no client.
            Assert.Null(devices[unknown.Path].CreateClient());
        }
        finally
        {
            other.Unplug();
            unknown.Unplug();
        }
    }

    [Fact]
    public void ASentCommandReachesTheDeviceAsItsBytes()
    {
        var device = Plug(34);
        try
        {
            using (var link = (DeviceLink)ServerSelection.DiscoverAll()[device.Path].CreateClient())
            {
                link.Configure(25, "ABC", 1.5f);
                Assert.True(device.Packets.TryTake(out byte[] packet, 5000));
                // CONFIGURE_DEVICE, then rate, name in a 4-byte field, value, coefficient and
                // bandwidth for rate 25.
                byte[] expected = new byte[] { 1 }
                    .Concat(BitConverter.GetBytes(25))
                    .Concat(Encoding.ASCII.GetBytes("ABC\0"))
                    .Concat(BitConverter.GetBytes(1.5f))
                    .Concat(BitConverter.GetBytes(0.108f))
                    .Concat(BitConverter.GetBytes(12.5f))
                    .ToArray();
                Assert.Equal(expected, packet);
            }
        }
        finally
        {
            device.Unplug();
        }
    }

    [Fact]
    public void ADeviceReplyReachesTheReceiveHandler()
    {
        var device = Plug(34);
        try
        {
            using (var link = (DeviceLink)ServerSelection.DiscoverAll()[device.Path].CreateClient())
            {
                var messages = new BlockingCollection<string>();
                link.AddMessageHandler((sender, text) => messages.Add(text));
                byte[] key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
                // A reply that does not start with 1 is ignored.
                device.Send(new byte[] { 0 });
                // The reply is byte 1, an 8-character ASCII id and a 16-byte key, 25 bytes in all.
                device.Send(new byte[] { 1 }.Concat(Encoding.ASCII.GetBytes("ID123456")).Concat(key).ToArray());

                Assert.True(messages.TryTake(out string message, 5000));
                Assert.Contains("ID123456", message);
                Assert.Contains(Convert.ToBase64String(key), message);
                // The ignored reply produced no message of its own.
                Assert.False(messages.TryTake(out _, 200));
            }
        }
        finally
        {
            device.Unplug();
        }
    }

    [Fact]
    public void UnpluggingAnOpenDeviceRaisesDisconnectedButDisposingDoesNot()
    {
        var device = Plug(35);
        var gone = new ManualResetEventSlim();
        var reporter = ServerSelection.DiscoverAll()[device.Path].CreateClient();
        reporter.AddDisconnected((sender, e) => gone.Set());
        device.Unplug();
        Assert.True(gone.Wait(5000));

        // The new device gets a fresh serial number and its own client.
        device = Plug(35);
        try
        {
            gone.Reset();
            reporter = ServerSelection.DiscoverAll()[device.Path].CreateClient();
            reporter.AddDisconnected((sender, e) => gone.Set());
            // Disposing the client must not raise Disconnected; the 500 ms wait checks that.
            reporter.Dispose();
            Assert.False(gone.Wait(500));
        }
        finally
        {
            device.Unplug();
        }
    }
}
