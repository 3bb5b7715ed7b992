using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// The program's log facade: its members forward to FormRegistry. It also holds the link to the
/// login server, a Connection to AppSettings.ServerHost and ServerPort: the login, status and
/// branch requests go out through it, and Dispatch hands the server's replies to the handlers the
/// windows subscribe, on the connection's thread.
/// </summary>
internal static class Log
{
    private static Connection connection;

    private static EventHandler<LoginResultEventArgs> loginResult;

    private static EventHandler<(string, int, string)> statusReceived;

    private static EventHandler<bool> branchChanged;

    private static readonly BlockingCollection<KeyValuePair<string, IReadOnlyCollection<string>>> branchLists = new BlockingCollection<KeyValuePair<string, IReadOnlyCollection<string>>>();

    private static BranchSelection pendingSelection;

    private static string pendingBranch;

    /// <summary>
    /// The name of the account logged in; empty until a login succeeds.
    /// </summary>
    public static string AccountName = string.Empty;

    /// <summary>
    /// A boot-loader device that discovery found: its address and device path.
    /// </summary>
    public static void Write(ServerSelection selection)
    {
        FormRegistry.LogInfo(selection.GetAddress() + " " + selection.GetDeviceId());
    }

    /// <summary>
    /// A line of information from a class T: its name, then the format with its value.
    /// </summary>
    public static void Info<T>(string format, object value)
    {
        FormRegistry.LogInfo(typeof(T).Name + " " + string.Format(format, value));
    }

    /// <summary>
    /// A setting of a class T with a text about it, such as its limits.
    /// </summary>
    public static void Record<T>(string key, string text)
    {
        FormRegistry.LogInfo(typeof(T).Name + " " + key + " " + text);
    }

    /// <summary>
    /// Connects unless connected, and waits up to two seconds for the server's handshake. A server
    /// that cannot be reached goes to the log, and IsConnected stays false.
    /// </summary>
    public static void Connect()
    {
        if (IsConnected())
        {
            return;
        }
        Connection link = new Connection();
        try
        {
            IPAddress address = Dns.GetHostAddresses(AppSettings.ServerHost).First(a => a.AddressFamily == AddressFamily.InterNetwork);
            link.Connect(address, AppSettings.ServerPort);
        }
        catch (Exception ex)
        {
            FormRegistry.LogError(ex.Message);
            return;
        }
        connection = link;
        for (int i = 0; i < 100 && !link.IsRunning() && !link.Closing.IsSet(); i++)
        {
            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// True once the server's handshake has been taken and until the connection closes.
    /// </summary>
    public static bool IsConnected()
    {
        return connection != null && connection.IsRunning() && !connection.Closing.IsSet();
    }

    public static void Login(string user, string password, bool remember)
    {
        Send(PacketKind.Login, writer =>
        {
            writer.WriteString(user);
            writer.WriteString(password);
            writer.WriteBool(remember);
        });
    }

    /// <summary>
    /// The login of a remembered account: the id and cookie an earlier login returned.
    /// </summary>
    public static void Login(int id, string cookie)
    {
        Send(PacketKind.LoginWithCookie, writer =>
        {
            writer.WriteInt32(id);
            writer.WriteString(cookie);
        });
    }

    public static void SubscribeLoginResult(EventHandler<LoginResultEventArgs> handler)
    {
        loginResult += handler;
    }

    public static void UnsubscribeLoginResult(EventHandler<LoginResultEventArgs> handler)
    {
        loginResult -= handler;
    }

    /// <summary>
    /// Tells the server the program's version; it answers with its status (name, count of accounts
    /// logged in, date).
    /// </summary>
    public static void RequestStatus(string version)
    {
        Send(PacketKind.Version, writer => writer.WriteString(version));
    }

    public static void SubscribeStatus(EventHandler<(string, int, string)> handler)
    {
        statusReceived += handler;
    }

    public static void UnsubscribeStatus(EventHandler<(string, int, string)> handler)
    {
        statusReceived -= handler;
    }

    /// <summary>
    /// The branches the server offers, or null when it is not connected or does not answer within
    /// three seconds.
    /// </summary>
    public static IReadOnlyCollection<string> GetBranches(string server)
    {
        if (!IsConnected())
        {
            return null;
        }
        while (branchLists.TryTake(out _))
        {
        }
        Send(PacketKind.BranchList, writer => writer.WriteString(server));
        while (branchLists.TryTake(out KeyValuePair<string, IReadOnlyCollection<string>> reply, 3000))
        {
            if (reply.Key == server)
            {
                return reply.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Asks the server to switch the selection's server to the branch; false when not connected.
    /// The answer comes to the BranchChanged handlers, and a switch is kept in the selection.
    /// </summary>
    public static bool SelectBranch(BranchSelection selection, string branch)
    {
        if (!IsConnected())
        {
            return false;
        }
        pendingSelection = selection;
        pendingBranch = branch;
        Send(PacketKind.SelectBranch, writer =>
        {
            writer.WriteString(selection.Server);
            writer.WriteString(branch);
        });
        return true;
    }

    public static void SubscribeBranchChanged(EventHandler<bool> handler)
    {
        branchChanged += handler;
    }

    public static void UnsubscribeBranchChanged(EventHandler<bool> handler)
    {
        branchChanged -= handler;
    }

    /// <summary>
    /// Decodes one of the server's replies (see PacketKind) and raises its event.
    /// </summary>
    public static void Dispatch(PacketKind kind, PacketReader reader)
    {
        switch (kind)
        {
            case PacketKind.LoginResult:
                LoginResultEventArgs result = new LoginResultEventArgs
                {
                    Error = reader.ReadInt32(),
                    ID = reader.ReadInt32(),
                    AccountName = reader.ReadPrefixedString(),
                    Cookie = reader.ReadPrefixedString()
                };
                if (result.Error == 0)
                {
                    AccountName = result.AccountName;
                }
                loginResult?.Invoke(null, result);
                break;
            case PacketKind.Status:
                statusReceived?.Invoke(null, (reader.ReadPrefixedString(), reader.ReadInt32(), reader.ReadPrefixedString()));
                break;
            case PacketKind.Branches:
                string server = reader.ReadPrefixedString();
                List<string> branches = new List<string>();
                for (int count = reader.ReadInt16(); count > 0; count--)
                {
                    branches.Add(reader.ReadPrefixedString());
                }
                branchLists.Add(new KeyValuePair<string, IReadOnlyCollection<string>>(server, branches));
                break;
            case PacketKind.BranchChanged:
                bool changed = reader.ReadBool();
                if (changed)
                {
                    pendingSelection.SetBranch(pendingBranch);
                }
                branchChanged?.Invoke(null, changed);
                break;
        }
    }

    private static void Send(PacketKind kind, Action<BinaryPacketWriter> write)
    {
        using (BinaryPacketWriter writer = Connection.CreateEnumValue(kind))
        {
            write(writer);
            connection?.Send(writer);
        }
    }
}
