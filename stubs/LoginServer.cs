using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;

/// <summary>
/// Stand-in for the login server: a small TCP server on this machine's loopback
/// address that speaks the protocol of Connection and Log (PacketKind). To each client it sends the
/// handshake (marker 1, versions 1 to 1, two random 4-byte blocks), then ciphers its packets with
/// DataSink as the client does. It logs in the accounts it was given at its start and refuses a
/// wrong password; an account that asks to be remembered gets a cookie, which a later cookie login
/// must bring back. The status is its name, the count of accounts logged in and the date it started;
/// the branches are those it was given, and a switch succeeds only to one of them. Start it with
/// `App.exe --login-server` (see Run).
/// </summary>
internal sealed class LoginServer : IDisposable
{
    private readonly TcpListener listener;

    private readonly string name;

    private readonly List<KeyValuePair<string, string>> accounts;

    private readonly List<string> branches;

    private readonly Dictionary<int, string> cookies = new Dictionary<int, string>();

    private readonly DateTime started = DateTime.Now;

    private readonly List<TcpClient> clients = new List<TcpClient>();

    private int loggedIn;

    /// <summary>
    /// Port 0 takes a free port (GetPort). Accounts are user name and password; an account's id is
    /// its place in the list, from 1.
    /// </summary>
    public LoginServer(int port, string name, IEnumerable<KeyValuePair<string, string>> accounts, IEnumerable<string> branches)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        this.name = name;
        this.accounts = accounts.ToList();
        this.branches = branches.ToList();
    }

    public int GetPort()
    {
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public void Start()
    {
        listener.Start();
        new Thread(AcceptClients) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Stops listening and closes the connections of the clients.
    /// </summary>
    public void Dispose()
    {
        listener.Stop();
        lock (clients)
        {
            clients.ForEach(client => client.Close());
        }
    }

    /// <summary>
    /// The program's `--login-server` switch: options --port N (default: the settings' port),
    /// --name NAME, --account USER:PASSWORD and --branch NAME, the last two as often as wanted.
    /// It serves until the process is ended.
    /// </summary>
    public static void Run(string[] args)
    {
        int port = AppSettings.ServerPort;
        string name = "Login server stand-in";
        List<KeyValuePair<string, string>> accounts = new List<KeyValuePair<string, string>>();
        List<string> branches = new List<string>();
        for (int i = 1; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--port":
                    port = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
                    break;
                case "--name":
                    name = args[i + 1];
                    break;
                case "--account":
                    int colon = args[i + 1].IndexOf(':');
                    accounts.Add(new KeyValuePair<string, string>(args[i + 1].Substring(0, colon), args[i + 1].Substring(colon + 1)));
                    break;
                case "--branch":
                    branches.Add(args[i + 1]);
                    break;
            }
        }
        LoginServer server = new LoginServer(port, name, accounts, branches);
        server.Start();
        Console.WriteLine("Login server stand-in on port " + server.GetPort() + ": " + accounts.Count + " accounts, " + branches.Count + " branches.");
        Thread.Sleep(Timeout.Infinite);
    }

    private void AcceptClients()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = listener.AcceptTcpClient();
            }
            catch (SocketException)
            {
                return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            lock (clients)
            {
                clients.Add(client);
            }
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    private void Serve(TcpClient client)
    {
        int account = 0;
        try
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            using (PacketReader reader = new PacketReader())
            {
                byte[] first = RandomBytes(4);
                byte[] second = RandomBytes(4);
                using (BinaryPacketWriter hello = new BinaryPacketWriter(true, false))
                {
                    hello.WriteInt16(1);
                    hello.WriteInt32(1);
                    hello.WriteInt32(1);
                    hello.WriteBytes(first);
                    hello.WriteBytes(second);
                    Write(stream, hello, null);
                }
                // The client sends with the second block and receives with the first.
                DataSink sink = DataSink.Create(new Codec().GetKey(1), first, second, false, true);
                byte[] buffer = new byte[1024];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    int used = 0;
                    while (used < read)
                    {
                        int taken = reader.FeedSegment(new ArraySegment<byte>(buffer, 0, read), used);
                        used += taken;
                        if (reader.GetState() == ReadState.ReadTypeLength)
                        {
                            sink.Decrypt(reader);
                            using (BinaryPacketWriter reply = Answer((PacketKind)reader.ReadInt16(), reader, ref account))
                            {
                                Write(stream, reply, sink);
                            }
                            reader.Reset();
                        }
                        else if (taken == 0)
                        {
                            return;
                        }
                    }
                }
            }
        }
        catch (IOException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
        finally
        {
            if (account != 0)
            {
                Interlocked.Decrement(ref loggedIn);
            }
        }
    }

    /// <summary>
    /// The reply to one request; account is the id logged in on this connection, 0 before.
    /// </summary>
    private BinaryPacketWriter Answer(PacketKind kind, PacketReader request, ref int account)
    {
        switch (kind)
        {
            case PacketKind.Login:
            {
                string user = request.ReadPrefixedString();
                string password = request.ReadPrefixedString();
                bool remember = request.ReadBool();
                int id = accounts.FindIndex(a => a.Key == user) + 1;
                if (id == 0 || accounts[id - 1].Value != password)
                {
                    return LoginResult(1, 0, string.Empty, string.Empty);
                }
                SetLoggedIn(ref account, id);
                return LoginResult(0, id, user, remember ? NewCookie(id) : string.Empty);
            }
            case PacketKind.LoginWithCookie:
            {
                int id = request.ReadInt32();
                string cookie = request.ReadPrefixedString();
                lock (cookies)
                {
                    if (!cookies.TryGetValue(id, out string kept) || kept != cookie)
                    {
                        return LoginResult(2, 0, string.Empty, string.Empty);
                    }
                }
                SetLoggedIn(ref account, id);
                return LoginResult(0, id, accounts[id - 1].Key, cookie);
            }
            case PacketKind.Version:
            {
                BinaryPacketWriter status = Connection.CreateEnumValue(PacketKind.Status);
                status.WriteString(name);
                status.WriteInt32(loggedIn);
                status.WriteString(started.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                return status;
            }
            case PacketKind.BranchList:
            {
                BinaryPacketWriter list = Connection.CreateEnumValue(PacketKind.Branches);
                list.WriteString(request.ReadPrefixedString());
                list.WriteInt16((short)branches.Count);
                foreach (string branch in branches)
                {
                    list.WriteString(branch);
                }
                return list;
            }
            case PacketKind.SelectBranch:
            {
                request.ReadPrefixedString();
                BinaryPacketWriter changed = Connection.CreateEnumValue(PacketKind.BranchChanged);
                changed.WriteBool(branches.Contains(request.ReadPrefixedString()));
                return changed;
            }
            default:
                throw new IOException("Unknown request " + kind);
        }
    }

    private void SetLoggedIn(ref int account, int id)
    {
        if (account == 0)
        {
            Interlocked.Increment(ref loggedIn);
        }
        account = id;
    }

    private static BinaryPacketWriter LoginResult(int error, int id, string accountName, string cookie)
    {
        BinaryPacketWriter result = Connection.CreateEnumValue(PacketKind.LoginResult);
        result.WriteInt32(error);
        result.WriteInt32(id);
        result.WriteString(accountName);
        result.WriteString(cookie);
        return result;
    }

    private string NewCookie(int id)
    {
        string cookie = BitConverter.ToString(RandomBytes(16)).Replace("-", string.Empty);
        lock (cookies)
        {
            cookies[id] = cookie;
        }
        return cookie;
    }

    private static byte[] RandomBytes(int count)
    {
        byte[] bytes = new byte[count];
        using (RandomNumberGenerator random = RandomNumberGenerator.Create())
        {
            random.GetBytes(bytes);
        }
        return bytes;
    }

    private static void Write(NetworkStream stream, BinaryPacketWriter packet, DataSink sink)
    {
        ArraySegment<byte> segment = packet.ToArraySegment();
        sink?.Encrypt(segment);
        stream.Write(segment.Array, segment.Offset, segment.Count);
        ArrayPool<byte>.Instance().Return(segment.Array, false);
    }
}
