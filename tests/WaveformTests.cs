using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class WaveformTests
{
    /// <summary>
    /// Shared by every recording device, so each gets its own path, "WAV-&lt;id&gt;-&lt;n&gt;",
    /// within the run.
    /// </summary>
    private static int serial;

    /// <summary>
    /// The condition is checked before each wait, so one already true returns at once. Otherwise
    /// messages are pumped every 10 ms until it holds, or the time runs out and false is returned.
    /// </summary>
    private static bool PumpUntil(Func<bool> condition, int milliseconds = 5000)
    {
        for (int waited = 0; !condition(); waited += 10)
        {
            if (waited >= milliseconds)
            {
                return false;
            }
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return true;
    }

    private static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    /// <summary>
    /// Opens the bus's device of this id the way the user does: its entry in the main window's
    /// list, activated.
    /// </summary>
    private static DeviceSettingsForm OpenDriverWindow(MainForm main, int productId)
    {
        main.Show();
        // The list fills in as devices are found, so the test waits for the entry keyed by the
        // device path.
        var list = (ListView)typeof(MainForm).GetField("deviceList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
        // Single throws unless exactly one simulated waveform device has this id.
        string path = SimulatedDevice.GetAttached().Single(d => d.ProductId == productId && d is SimulatedWaveformDevice).Path;
        Assert.True(PumpUntil(() => list.Items.ContainsKey(path)));
        list.Items[path].Selected = true;
        // Activating the selected item is what opens its settings window.
        typeof(ListView).GetMethod("OnItemActivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
        var window = Application.OpenForms.OfType<DeviceSettingsForm>().Single();
        Assert.Same(main, window.DockPanel.FindForm());
        return window;
    }

    /// <summary>
    /// A simulated device of the test's own that keeps the packets it is sent and replies when
    /// told to.
    /// </summary>
    private sealed class RecordingDevice : SimulatedDevice
    {
        /// <summary>
        /// Packets arrive on the driver's thread, and the blocking collection lets the test wait
        /// for them.
        /// </summary>
        public readonly BlockingCollection<byte[]> Packets = new BlockingCollection<byte[]>();

        public RecordingDevice(int productId, string product)
            : base(productId, product, "WAV-" + productId + "-" + Interlocked.Increment(ref serial))
        {
        }

        public override void Receive(byte[] packet) => Packets.Add(packet);

        public void Send(params byte[] reply) => Reply(reply);

        /// <summary>
        /// The command codes that arrive, in order, until none comes for the time given or the
        /// count is reached.
        /// </summary>
        public DeviceDriver.CommandId[] Commands(int milliseconds, int count = int.MaxValue)
        {
            var codes = new System.Collections.Generic.List<DeviceDriver.CommandId>();
            // TryTake waits up to the given time for each packet, so a call lasts at least that
            // long after the last one. A packet's first byte is its command code.
            while (codes.Count < count && Packets.TryTake(out byte[] packet, milliseconds))
            {
                codes.Add((DeviceDriver.CommandId)packet[0]);
            }
            return codes.ToArray();
        }
    }

    private static T Open<T>(RecordingDevice device) where T : DeviceBase
    {
        SimulatedDevice.Plug(device);
        // The cast throws if discovery builds a client of another type for this device.
        return (T)ServerSelection.DiscoverAll()[device.Path].CreateClient();
    }

    private static byte[] BinaryIdentity(short model)
    {
        // Two header bytes come first, then six shorts in the machine's byte order with the model
        // second: 14 bytes in all.
        return new byte[] { 0, (byte)DeviceDriver.ResponseType.BinaryIdentity }
            .Concat(new short[] { 1, model, 0, 0, 0, 0 }.SelectMany(BitConverter.GetBytes)).ToArray();
    }

    [Fact]
    public void EachSliderReachesTheDeviceAndItsReadingFollows()
    {
        using (var main = new MainForm())
        {
            var window = OpenDriverWindow(main, 2);
            WaveformDriver device = window.Device;
            Assert.IsType<WaveformDriver>(device);
            // The identity reply pushed the defaults, the sliders' first positions.
            Assert.True(PumpUntil(() => device.GetPhaseSetting() == 30 && device.GetSlewRateSetting() == 5));

            Field<TrackBar>(window, "phaseTrackBar").Value = 60;
            Field<TrackBar>(window, "dutyCycleTrackBar").Value = 150;
            Field<TrackBar>(window, "slewRateTrackBar").Value = 10;
            Field<TrackBar>(window, "frequencyTrackBar").Value = 2000;
            Assert.Equal(165, device.Frequency());

            // The device is polled for its readings, which follow what was set: the current the
            // level, the temperature the duty cycle, the voltages the slew rate and frequency.
            Assert.True(PumpUntil(() => device.ReadPhaseAngle() == 0.6 && device.ReadDutyCycle() == 55
                && device.ReadSlewRate() == 10.4 && device.ReadFrequency() == 8));
            // The readback's formats are hidden: each box shows its placeholder.
            Assert.True(PumpUntil(() => Field<TextBox>(window, "phaseTextBox").Text == StringTable.Lookup(1353980085)));
            window.Close();
        }
    }

    [Fact]
    public void TheSlewSliderMapsItsPositionsAndThePhaseSliderSendsMultiplesOfFive()
    {
        using (var main = new MainForm())
        {
            var window = OpenDriverWindow(main, 2);
            WaveformDriver device = window.Device;
            Assert.True(PumpUntil(() => device.GetPhaseSetting() == 30));
            var slew = Field<TrackBar>(window, "slewRateTrackBar");
            // The Select is lazy, so ToArray below moves the slider through 1..11 in order and
            // reads the setting after each move.
            var sent = Enumerable.Range(1, 11).Select(position => { slew.Value = position; return device.GetSlewRateSetting(); });
            // Steps of 5 run up to position 8, then come 55, 80 and 100.
            Assert.Equal(new short[] { 5, 10, 15, 20, 25, 30, 35, 40, 55, 80, 100 }, sent.ToArray());

            var phase = Field<TrackBar>(window, "phaseTrackBar");
            // 33 is sent as 30, while 35 goes through unchanged.
            phase.Value = 33;
            Assert.Equal(30, device.GetPhaseSetting());
            phase.Value = 35;
            Assert.Equal(35, device.GetPhaseSetting());

            // A dragged slider snaps to its ticks, halves to the even tick.
            var frequency = Field<TrackBar>(window, "frequencyTrackBar");
            // 1250 lies halfway between ticks 1200 and 1300 and snaps down to 1200.
            frequency.Value = 1250;
            // Setting Value does not raise Scroll, so the handler is called as a drag would call
            // it.
            typeof(DeviceSettingsForm).GetMethod("TrackBar_Scroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { frequency, EventArgs.Empty });
            Assert.Equal(1200, frequency.Value);
            Assert.Equal(1200, device.GetFrequencySetting());
            window.Close();
        }
    }

    [Fact]
    public void ModesStartFromIdleOneAtATimeAndLockTheirSliders()
    {
        using (var main = new MainForm())
        {
            // Product 4 has the burst mode. Product 2, below, does not show its button.
            var window = OpenDriverWindow(main, 4);
            BasicDevice device = Assert.IsType<BasicDevice>(window.Device);
            var continuous = Field<Button>(window, "continuousButton");
            var sweep = Field<Button>(window, "sweepButton");
            var burst = Field<Button>(window, "burstButton");
            Assert.True(burst.Visible);
            Assert.True(PumpUntil(() => device.GetPhaseSetting() == 30));
            Field<TrackBar>(window, "dutyCycleTrackBar").Value = 100;
            Field<TrackBar>(window, "frequencyTrackBar").Value = 2000;

            continuous.PerformClick();
            Assert.Equal(DeviceState.Continuous, device.GetState());
            Assert.False(sweep.Enabled);
            // Clicking the running mode's button again returns the device to idle.
            continuous.PerformClick();
            Assert.Equal(DeviceState.Idle, device.GetState());

            burst.PerformClick();
            Assert.Equal(DeviceState.Burst, device.GetState());
            Assert.False(Field<TrackBar>(window, "phaseTrackBar").Enabled);
            // The burst the device runs is in its waveform: pulses of 30 * 8 in the first quarter
            // only.
            short[] samples = device.GetWaveformData();
            Assert.True(PumpUntil(() => samples.Take(1024).Max() == 240));
            // From sample 1100 on, no sample is above zero.
            Assert.Equal(0, samples.Skip(1100).Max());
            // Burst is stopped before the sweep is tried, since modes start from idle.
            burst.PerformClick();

            sweep.PerformClick();
            Assert.Equal(DeviceState.Sweep, device.GetState());
            Assert.False(Field<TrackBar>(window, "dutyCycleTrackBar").Enabled);
            Assert.True(Field<TrackBar>(window, "phaseTrackBar").Enabled);
            sweep.PerformClick();
            Assert.Equal(DeviceState.Idle, device.GetState());
            window.Close();
        }
        using (var main = new MainForm())
        {
            var window = OpenDriverWindow(main, 2);
            Assert.False(Field<Button>(window, "burstButton").Visible);
            window.Close();
        }
    }

    /// <summary>
    /// The sample plot opens first (PlotViewTests covers what it shows); the save dialog's
    /// filter is hidden, so setting it throws and nothing is saved.
    /// </summary>
    [Fact]
    public void DataShowsTheDevicesWaveformAndStopsAtTheHiddenSaveFilter()
    {
        using (var main = new MainForm())
        {
            var window = OpenDriverWindow(main, 2);
            WaveformDriver device = window.Device;
            Assert.True(PumpUntil(() => device.GetPhaseSetting() == 30));
            // 51 of 255 is a fifth.
            Field<TrackBar>(window, "dutyCycleTrackBar").Value = 51;
            Field<Button>(window, "continuousButton").PerformClick();
            // One period at 100, high for a fifth of it (51 of 255) at 30 * 8, edges of 20 samples
            // at slew rate 5: the pulse as set.
            short[] samples = device.GetWaveformData();
            // 838 = 800 high samples plus 19 above zero on each edge.
            Assert.True(PumpUntil(() => samples.Count(s => s == 240) == 800));
            // The last sample starts the next period.
            Assert.Equal(838 + 1, samples.Count(s => s > 0));

            var click = typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance);
            // Invoked through reflection, so the handler's exception comes wrapped. The plot form
            // has already opened when it is thrown.
            var thrown = Assert.Throws<TargetInvocationException>(() => click.Invoke(Field<Button>(window, "dataButton"), new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) }));
            Assert.IsType<ArgumentException>(thrown.InnerException);
            DataListForm plot = Application.OpenForms.OfType<DataListForm>().Single();
            plot.Close();
            // A second click stops continuous mode and leaves the device idle.
            Field<Button>(window, "continuousButton").PerformClick();
            window.Close();
        }
    }

    [Fact]
    public void TheExtendedDeviceTakesItsLevelInSettingsFormOnceAndItsReadingFollows()
    {
        // Opened without the main window, straight into a SettingsForm.
        string path = SimulatedDevice.GetAttached().Single(d => d.ProductId == 3 && d is SimulatedWaveformDevice).Path;
        var device = Assert.IsType<ExtendedDevice>(ServerSelection.DiscoverAll()[path].CreateClient());
        using (var window = new SettingsForm(device))
        {
            window.Show();
            Field<TrackBar>(window, "levelTrackBar").Value = 1234;
            // The level is sent as set, with no scaling.
            Assert.Equal(1234, device.GetPhaseSetting());
            // In the binary protocol every setting is answered with all four readings.
            Assert.True(PumpUntil(() => Math.Abs(device.ReadPhaseAngle() - 12.34) < 1e-4));

            var percent = Field<TrackBar>(window, "percentTrackBar");
            Assert.False(percent.Enabled);
            Field<Button>(window, "enableButton").PerformClick();
            Assert.True(percent.Enabled);
            percent.Value = 80;
            Assert.Equal(80, device.GetDutyCycleSetting());
            Assert.True(PumpUntil(() => Math.Abs(device.ReadDutyCycle() - 41) < 1e-4));
            window.Close();
        }
    }

    [Fact]
    public void TheExtendedDeviceWindowWidensThePhaseSlider()
    {
        using (var main = new MainForm())
        {
            var window = OpenDriverWindow(main, 3);
            var phase = Field<TrackBar>(window, "phaseTrackBar");
            // The slider reaches 4095, which the driver accepts; 4096 is refused below.
            Assert.Equal(4095, phase.Maximum);
            phase.Value = 4095;
            Assert.Equal(4095, window.Device.GetPhaseSetting());
            window.Close();
        }
    }

    [Fact]
    public void ALevelOutsideTheTableIsRejectedBeforeAnythingIsSent()
    {
        var device = new RecordingDevice(2, StringTable.Lookup(1354061481));
        try
        {
            using (var driver = Open<WaveformDriver>(device))
            {
                // Opening sends only the model request.
                Assert.Equal(new[] { DeviceDriver.CommandId.RequestModel }, device.Commands(300));
                // Values off the table throw before anything is sent, so no packet follows within
                // 200 ms. 120 is accepted and returns 340.
                Assert.Throws<ArgumentOutOfRangeException>(() => driver.PhaseAngle(33));
                Assert.Throws<ArgumentOutOfRangeException>(() => driver.PhaseAngle(125));
                Assert.Throws<ArgumentOutOfRangeException>(() => driver.Frequency(25600));
                Assert.Empty(device.Commands(200));
                Assert.Equal(340, driver.PhaseAngle(120));
            }
        }
        finally
        {
            device.Unplug();
        }
        var extended = new RecordingDevice(3, "Test device");
        try
        {
            using (var driver = Open<ExtendedDevice>(extended))
            {
                // Drains the model request sent on opening.
                extended.Commands(300);
                Assert.Throws<ArgumentOutOfRangeException>(() => driver.PhaseAngle(4096));
                driver.PhaseAngle(4095);
                Assert.Equal(new[] { DeviceDriver.CommandId.AdjustCDAC }, extended.Commands(300));
            }
        }
        finally
        {
            extended.Unplug();
        }
    }

    [Fact]
    public void OnlyATextIdentityStartsThePollingAndABinaryOneSetsTheStateUnlessExtended()
    {
        var device = new RecordingDevice(2, StringTable.Lookup(1354061481));
        try
        {
            using (var driver = Open<WaveformDriver>(device))
            {
                device.Commands(300);
                // A binary identity from model 7 pushes four settings in this order and puts the
                // driver in Sweep.
                device.Send(BinaryIdentity(7));
                Assert.Equal(new[] { DeviceDriver.CommandId.SetDutyCycle, DeviceDriver.CommandId.FrequencyAdjust, DeviceDriver.CommandId.SlewAdjustment, DeviceDriver.CommandId.AdjustCDAC }, device.Commands(500));
                Assert.Equal(DeviceState.Sweep, driver.GetState());

                device.Send(new byte[] { 0, (byte)DeviceDriver.ResponseType.TextIdentity }.Concat(System.Text.Encoding.ASCII.GetBytes("A010203000")).ToArray());
                // Of seven packets, the first four are skipped and the next three are the poll
                // requests, in this order. The count ends the wait once seven have come.
                var polled = device.Commands(3000, 7).Skip(4).ToArray();
                Assert.Equal(new[] { DeviceDriver.CommandId.RequestCurrent, DeviceDriver.CommandId.RequestTemperature, DeviceDriver.CommandId.RequestVoltage }, polled);
            }
        }
        finally
        {
            device.Unplug();
        }
        var extended = new RecordingDevice(3, "Test device");
        try
        {
            using (var driver = Open<ExtendedDevice>(extended))
            {
                extended.Commands(300);
                // The extended driver sends nothing for a binary identity from model 6 and stays
                // idle.
                extended.Send(BinaryIdentity(6));
                Assert.Empty(extended.Commands(500));
                Assert.Equal(DeviceState.Idle, driver.GetState());
            }
        }
        finally
        {
            extended.Unplug();
        }
    }

    [Fact]
    public void AWaveformHeaderTakesItsBlocksAndDropsWhatDoesNotFit()
    {
        var device = new RecordingDevice(2, StringTable.Lookup(1354061481));
        try
        {
            using (var driver = Open<WaveformDriver>(device))
            {
                // Blocks 0..31 fill samples 0..4095 (32 × 128). Block 32 does not fit and is
                // dropped.
                device.Send(new byte[] { 0, (byte)DeviceDriver.ResponseType.WaveformHeader }.Concat(BitConverter.GetBytes((short)33)).ToArray());
                for (short block = 0; block < 33; block++)
                {
                    device.Send(Enumerable.Repeat(block, 128).SelectMany(BitConverter.GetBytes).ToArray());
                }
                // The block after the header's count is a reply of its own, not samples.
                device.Send(Enumerable.Repeat((short)99, 128).SelectMany(BitConverter.GetBytes).ToArray());
                short[] samples = driver.GetWaveformData();
                // The last sample that fits belongs to block 31.
                Assert.True(PumpUntil(() => samples[4095] == 31));
                // Gives any late write time to land before the checks below.
                Thread.Sleep(200);
                // Block 0 holds zeros. A maximum of 31 shows that neither block 32 nor the 99s
                // were stored.
                Assert.Equal(0, samples[0]);
                Assert.Equal(31, samples.Max());
            }
        }
        finally
        {
            device.Unplug();
        }
    }
}
