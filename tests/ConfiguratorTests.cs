using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class ConfiguratorTests
{
    /// <summary>
    /// Polls the condition and pumps the message loop between checks, so form events and marshalled
    /// calls can run on this thread. It returns false after about the given milliseconds (in 10 ms
    /// steps) instead of throwing, and the caller asserts on the result. The condition is checked
    /// before the deadline, so a condition that turns true on the last step still counts.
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

    /// <summary>
    /// Opens the bus's id-35 device the way the user does: its entry in the main window's list,
    /// activated.
    /// </summary>
    private static PageLoaderForm OpenStatusWindow(MainForm main)
    {
        main.Show();
        // The list is a private field, so it is read by reflection, and renaming the field breaks
        // these tests.
        var list = (ListView)typeof(MainForm).GetField("deviceList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
        string path = SimulatedDevice.GetAttached().Single(d => d.ProductId == 35 && d is SimulatedConfigurator).Path;
        // The list fills in as devices are discovered, so wait until the entry keyed by the
        // device's path appears.
        Assert.True(PumpUntil(() => list.Items.ContainsKey(path)));
        list.Items[path].Selected = true;
        // OnItemActivate is protected. Invoking it has the same effect as the user activating the
        // selected item.
        typeof(ListView).GetMethod("OnItemActivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
        var window = Application.OpenForms.OfType<PageLoaderForm>().Single();
        // The status window is docked inside the main form rather than standing alone.
        Assert.Same(main, window.DockPanel.FindForm());
        return window;
    }

    private static T Find<T>(Form window, string name) where T : Control
    {
        return (T)window.Controls[name];
    }

    [Fact]
    public void ConfigurationReplyShowsInTheTranscriptAndTheWindowClosesWhenTheRecordingStops()
    {
        using (var main = new MainForm())
        {
            var window = OpenStatusWindow(main);
            Find<ComboBox>(window, "cb_Frequency").SelectedIndex = 2;
            Find<ComboBox>(window, "cb_Mode").SelectedIndex = 0;
            // A timeout of 1 keeps the recording short enough for the window to close within
            // PumpUntil's 5 seconds.
            Find<NumericUpDown>(window, "nud_Timeout").Value = 1;
            var transcript = Find<TextBox>(window, "textTranscript");
            string shown = "";
            // The text is captured as it changes because the transcript is disposed along with the
            // window.
            transcript.TextChanged += (sender, e) => shown = transcript.Text;
            Find<Button>(window, "btnStart").PerformClick();
            // Start stays disabled while a recording runs.
            Assert.False(Find<Button>(window, "btnStart").Enabled);

            // The status line's format is hidden: the reply shows as its placeholder.
            Assert.True(PumpUntil(() => shown.Contains(StringTable.Lookup(1354060963))));
            // The device ends the recording after the timeout sent; the window closes and lets
            // the device go, which stays listed.
            Assert.True(PumpUntil(() => window.IsDisposed));
            Assert.Contains(SimulatedDevice.GetAttached(), d => d.ProductId == 35 && d is SimulatedConfigurator);
        }
    }

    [Fact]
    public void AFrequencyNotInTheListIsRejectedBeforeAnythingIsSent()
    {
        using (var main = new MainForm())
        {
            var window = OpenStatusWindow(main);
            try
            {
                // What typing a value of its own into the frequency box leaves.
                var frequency = Find<ComboBox>(window, "cb_Frequency");
                // Clearing the selection and setting text leaves a value that matches none of the
                // list's items.
                frequency.SelectedIndex = -1;
                frequency.Text = "50Hz";
                Find<ComboBox>(window, "cb_Mode").SelectedIndex = 1;
                // PerformClick runs the handler on this thread, so the validation exception
                // reaches the test directly.
                Assert.Throws<ArgumentException>(() => Find<Button>(window, "btnStart").PerformClick());

                // Nothing went out: no reply comes, and both buttons still work.
                Assert.False(PumpUntil(() => Find<TextBox>(window, "textTranscript").Text.Length > 0, 500));
                Assert.True(Find<Button>(window, "btnStart").Enabled);
                Assert.True(Find<Button>(window, "btnStop").Enabled);
            }
            finally
            {
                // No recording runs in this test, so nothing else closes the window.
                window.Close();
            }
        }
    }

    [Fact]
    public void StopChangesTheRevisionAndTheWindowClosesWhenTheDeviceRestarts()
    {
        using (var main = new MainForm())
        {
            var window = OpenStatusWindow(main);
            Find<ComboBox>(window, "cb_Mode").SelectedIndex = 3;
            var transcript = Find<TextBox>(window, "textTranscript");
            string shown = "";
            transcript.TextChanged += (sender, e) => shown = transcript.Text;
            Find<Button>(window, "btnStop").PerformClick();

            Assert.True(PumpUntil(() => window.IsDisposed));
            // The transcript must hold exactly this one line and nothing more.
            Assert.Equal(StringTable.Lookup(1354049953) + Environment.NewLine, shown);
        }
    }

    [Fact]
    public void DeviceLinkConfigureRepliesWithTheNameAndADigestOfTheCommand()
    {
        // This is a second configurator beside the ones already attached. Id 34 makes CreateClient
        // return a DeviceLink.
        var board = new SimulatedConfigurator(34, "Simulated device", "TST-34-CFG");
        SimulatedDevice.Plug(board);
        try
        {
            var link = (DeviceLink)ServerSelection.DiscoverAll()[board.Path].CreateClient();
            var messages = new BlockingCollection<string>();
            var restarted = new ManualResetEventSlim();
            link.AddMessageHandler((sender, text) => messages.Add(text));
            link.AddDisconnected((sender, e) => restarted.Set());

            // A rate of 10 is refused before anything is sent, so only the valid call below
            // produces a message.
            Assert.Throws<ArgumentException>(() => link.Configure(10, "ABC", 1.5f));
            link.Configure(1000, "ABC", 1.5f);
            // The board digests the exact packet. It is command byte 1, the rate, the name padded
            // with NUL to 4 bytes, the value, then the coefficient and bandwidth for rate 1000
            // (0.015 and 100). The total is 1+4+4+4+4+4 = 21 bytes, in BitConverter's byte order.
            byte[] sent = new byte[] { 1 }
                .Concat(BitConverter.GetBytes(1000))
                .Concat(Encoding.ASCII.GetBytes("ABC\0"))
                .Concat(BitConverter.GetBytes(1.5f))
                .Concat(BitConverter.GetBytes(0.015f))
                .Concat(BitConverter.GetBytes(100f))
                .ToArray();
            string digest;
            using (MD5 md5 = MD5.Create())
            {
                // The 16-byte MD5 hash encodes to 24 Base64 characters.
                digest = Convert.ToBase64String(md5.ComputeHash(sent));
            }
            // One message for the valid call only: the rate, the id, then the digest.
            Assert.True(messages.TryTake(out string message, 5000));
            Assert.Equal(StringTable.Lookup(1354049566) + StringTable.Lookup(1354049631) + StringTable.Lookup(1354042301)
                + "ABC A1  " + StringTable.Lookup(1354049992) + digest + StringTable.Lookup(1354049987), message);

            // After a revision change every reply gives the fixed message; the board restarts.
            link.SendText("B2");
            Assert.True(messages.TryTake(out message, 5000));
            Assert.Equal(StringTable.Lookup(1354049953), message);
            // The restart shows up as the link's Disconnected event, and the board itself stays
            // plugged in.
            Assert.True(restarted.Wait(5000));
            Assert.Contains(board, SimulatedDevice.GetAttached());
            link.Dispose();
        }
        finally
        {
            board.Unplug();
        }
    }
}
