using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// The login, server picker and about windows against the login-server stand-in, which each test
/// starts on a free port of this machine; the settings point the client at it.
/// </summary>
public class LoginTests : IDisposable
{
    private readonly byte[] saved = File.Exists(AppSettings.FilePath) ? File.ReadAllBytes(AppSettings.FilePath) : null;

    private readonly LoginServer server = new LoginServer(0, "Test server",
        new[] { new KeyValuePair<string, string>("ann", "secret"), new KeyValuePair<string, string>("bob", "hunter2") },
        new[] { "main", "beta" });

    public LoginTests()
    {
        server.Start();
        AppSettings.ServerPort = server.GetPort();
        AppSettings.IsEnabled = false;
        AppSettings.Account = null;
        AppSettings.Branch = null;
    }

    public void Dispose()
    {
        server.Dispose();
        Until(() => !Log.IsConnected());
        if (saved != null)
            File.WriteAllBytes(AppSettings.FilePath, saved);
        else
            File.Delete(AppSettings.FilePath);
        AppSettings.LoadSettings();
    }

    private static bool Until(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return done();
    }

    private static T Get<T>(object form, string field) =>
        (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

    /// <summary>
    /// The windows show their messages from the connection's thread; the box waits there for OK.
    /// </summary>
    private static Form WaitForMessageBox()
    {
        Form box = null;
        Until(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")) != null);
        return box;
    }

    private static void Close(Form box) => box.Invoke((Action)box.Close);

    private static LoginForm Submit(string user, string password, bool remember)
    {
        Log.Connect();
        var login = new LoginForm();
        login.Show();
        Application.DoEvents();
        if (user != null)
        {
            Get<TextBox>(login, "usernameBox").Text = user;
            Get<TextBox>(login, "passwordBox").Text = password;
        }
        Get<CheckBox>(login, "rememberCheck").Checked = remember;
        Get<Button>(login, "submitButton").PerformClick();
        return login;
    }

    [Fact]
    public void GoodAccountLogsInAndTheLoginWindowCloses()
    {
        using (LoginForm login = Submit("ann", "secret", false))
        {
            Assert.True(Until(() => !login.Visible));
            Assert.Equal(DialogResult.OK, login.DialogResult);
            Assert.Equal("ann", login.UserName);
            Assert.Equal("ann", Log.AccountName);
            // Not remembered: no account is kept.
            Assert.Null(AppSettings.Account);
        }
    }

    [Fact]
    public void WrongPasswordIsRefusedAndTheWindowStaysForAnotherTry()
    {
        using (LoginForm login = Submit("ann", "wrong", false))
        {
            Form box = WaitForMessageBox();
            Assert.NotNull(box);
            Close(box);
            Assert.True(Until(() => Get<Button>(login, "submitButton").Enabled));
            Assert.True(login.Visible);
            Assert.NotEqual(DialogResult.OK, login.DialogResult);
            // Closing lets the window unsubscribe from the login results.
            login.Close();
        }
    }

    [Fact]
    public void RememberedAccountLogsInWithItsCookieAfterARestart()
    {
        using (LoginForm login = Submit("bob", "hunter2", true))
        {
            Assert.True(Until(() => !login.Visible));
        }
        // A new start reads the settings file again.
        AppSettings.Account = null;
        AppSettings.IsEnabled = false;
        AppSettings.LoadSettings();
        Assert.True(AppSettings.IsEnabled);
        Assert.Equal(2, AppSettings.Account.ID);
        Log.AccountName = string.Empty;

        // The password box shows the sentinel, which is not bob's password: only the cookie logs in.
        using (LoginForm again = Submit(null, null, true))
        {
            Assert.Equal("bob", Get<TextBox>(again, "usernameBox").Text);
            Assert.True(Until(() => !again.Visible));
            Assert.Equal(DialogResult.OK, again.DialogResult);
            Assert.Equal("bob", Log.AccountName);
        }

        // Another user name beside the sentinel sends both as typed: ann is refused, not let in on bob's cookie.
        using (LoginForm other = Submit("ann", "54321", true))
        {
            Close(WaitForMessageBox());
            Assert.NotEqual(DialogResult.OK, other.DialogResult);
            other.Close();
        }
    }

    [Fact]
    public void ACookieTheServerDidNotGiveIsRefused()
    {
        LoginResultEventArgs result = null;
        EventHandler<LoginResultEventArgs> handler = (sender, e) => result = e;
        Log.Connect();
        Log.SubscribeLoginResult(handler);
        Log.Login(1, "forged");
        Assert.True(Until(() => result != null));
        Log.UnsubscribeLoginResult(handler);
        Assert.NotEqual(0, result.Error);
    }

    [Fact]
    public void ServerPickerListsTheBranchesAndSwitchesToTheChosenOne()
    {
        Log.Connect();
        using (var picker = new ServerPickerForm(new BranchSelection(AppSettings.ServerHost)))
        {
            picker.Show();
            TreeView tree = Get<TreeView>(picker, "branchTree");
            Assert.Equal(new[] { "main", "beta" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            tree.SelectedNode = tree.Nodes[1];
            Get<Button>(picker, "saveButton").PerformClick();
            Close(WaitForMessageBox());
            Assert.True(Until(() => !picker.Visible));
        }
        Assert.Equal("beta", AppSettings.Branch);

        bool? changed = null;
        EventHandler<bool> handler = (sender, ok) => changed = ok;
        Log.SubscribeBranchChanged(handler);
        using (var picker = new ServerPickerForm(new BranchSelection(AppSettings.ServerHost)))
        {
            picker.Show();
            TreeView tree = Get<TreeView>(picker, "branchTree");
            Assert.Equal("beta (selected)", tree.Nodes[1].Text);
            // Saving the branch already chosen asks the server for it by name, not by the node's text.
            tree.SelectedNode = tree.Nodes[1];
            Get<Button>(picker, "saveButton").PerformClick();
            Close(WaitForMessageBox());
            Assert.True(Until(() => changed != null));
        }
        Log.UnsubscribeBranchChanged(handler);
        Assert.True(changed);
        Assert.Equal("beta", AppSettings.Branch);
    }

    [Fact]
    public void ABranchTheServerDoesNotOfferIsRefusedAndTheChoiceStays()
    {
        bool? changed = null;
        EventHandler<bool> handler = (sender, ok) => changed = ok;
        Log.Connect();
        Log.SubscribeBranchChanged(handler);
        Assert.True(Log.SelectBranch(new BranchSelection(AppSettings.ServerHost), "nightly"));
        Assert.True(Until(() => changed != null));
        Log.UnsubscribeBranchChanged(handler);
        Assert.False(changed);
        Assert.Null(AppSettings.Branch);
    }

    [Fact]
    public void AboutShowsTheServersStatus()
    {
        using (LoginForm login = Submit("ann", "secret", false))
        {
            Assert.True(Until(() => !login.Visible));
        }
        using (var about = new AboutForm())
        {
            about.Show();
            // The panel shows before its labels are filled, within the same status call.
            Assert.True(Until(() => Get<Panel>(about, "infoPanel").Visible && Get<Label>(about, "countValueLabel").Text.StartsWith("1")));
            Assert.StartsWith("Test server", Get<Label>(about, "nameValueLabel").Text);
            // One account is logged in: ann.
            Assert.StartsWith("1", Get<Label>(about, "countValueLabel").Text);
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), Get<Label>(about, "dateValueLabel").Text);
            Assert.EndsWith("ann", Get<Label>(about, "titleLabel").Text);
        }
    }

    [Fact]
    public void AServerWithoutVersionOneIsLeftAndTheLoginWindowClosesAtOnce()
    {
        server.Dispose();
        Until(() => !Log.IsConnected());
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        AppSettings.ServerPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        var answer = new Thread(() =>
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (var hello = new BinaryPacketWriter(true, false))
            {
                hello.WriteInt16(1);
                hello.WriteInt32(3);
                hello.WriteInt32(2);
                hello.WriteBytes(new byte[8]);
                ArraySegment<byte> packet = hello.ToArraySegment();
                client.GetStream().Write(packet.Array, 0, packet.Count);
                client.GetStream().Read(new byte[1], 0, 1);
            }
        });
        answer.Start();
        try
        {
            Log.Connect();
            Assert.False(Log.IsConnected());
            using (var login = new LoginForm())
            {
                login.Show();
                Assert.True(Until(() => !login.Visible));
                Assert.Equal(DialogResult.Cancel, login.DialogResult);
            }
        }
        finally
        {
            listener.Stop();
            answer.Join(5000);
        }
    }

    [Fact]
    public void CipheredPacketsArriveWholeWhenReadsSplitOrJoinThem()
    {
        server.Dispose();
        Until(() => !Log.IsConnected());
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        AppSettings.ServerPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        var done = new ManualResetEventSlim();
        var answer = new Thread(() =>
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                byte[] first = { 1, 2, 3, 4 }, second = { 5, 6, 7, 8 };
                using (var hello = new BinaryPacketWriter(true, false))
                {
                    hello.WriteInt16(1);
                    hello.WriteInt32(1);
                    hello.WriteInt32(1);
                    hello.WriteBytes(first);
                    hello.WriteBytes(second);
                    ArraySegment<byte> packet = hello.ToArraySegment();
                    stream.Write(packet.Array, 0, packet.Count);
                }
                Thread.Sleep(200);
                DataSink sink = DataSink.Create(new Codec().GetKey(1), first, second, false, true);
                var bytes = new List<byte>();
                foreach (int count in new[] { 1, 22, 333 })
                {
                    using (BinaryPacketWriter status = Connection.CreateEnumValue(PacketKind.Status))
                    {
                        status.WriteString("status");
                        status.WriteInt32(count);
                        status.WriteString(new string('d', count % 100));
                        ArraySegment<byte> packet = status.ToArraySegment();
                        sink.Encrypt(packet);
                        bytes.AddRange(packet.Take(packet.Count));
                    }
                }
                // The first two in one write, the third a byte at a time.
                int split = bytes.Count - 45;
                stream.Write(bytes.ToArray(), 0, split);
                for (int i = split; i < bytes.Count; i++)
                {
                    stream.Write(bytes.ToArray(), i, 1);
                    Thread.Sleep(1);
                }
                done.Wait(5000);
            }
        });
        var received = new List<(string, int, string)>();
        EventHandler<(string, int, string)> handler = (sender, status) => { lock (received) received.Add(status); };
        Log.SubscribeStatus(handler);
        answer.Start();
        try
        {
            Log.Connect();
            Assert.True(Log.IsConnected());
            Assert.True(Until(() => { lock (received) return received.Count == 3; }));
            Assert.Equal(new[] { 1, 22, 333 }, received.Select(s => s.Item2));
            Assert.Equal(new string('d', 33), received[2].Item3);
        }
        finally
        {
            Log.UnsubscribeStatus(handler);
            done.Set();
            listener.Stop();
            answer.Join(5000);
        }
    }
}
