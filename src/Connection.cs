using System;
using System.Net;
using System.Net.Sockets;

internal sealed class Connection : SocketConnection
{
	internal Connection()
	{
		// The counter is static, so each connection gets its own id.
		this.id = (int)Connection.counter.Increment();
		base.AddDisconnected(new EventHandler<TextEventArgs>(this.OnDisconnected));
	}

	internal ClientConnection Connection2()
	{
		return this.clientConnection;
	}

	internal void SetConnection(ClientConnection connection)
	{
		this.clientConnection = connection;
	}

	internal void Connect(IPAddress address, int port)
	{
		// Without a client connection a plain IPv4 TCP socket is opened; otherwise the client
		// connection creates the socket.
		if (this.Connection2() == null)
		{
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			socket.Connect(address, port);
			base.AttachSocket(socket);
		}
		else
		{
			Socket socket = this.Connection2().OpenTunnel(address.ToString(), port);
			base.AttachSocket(socket);
		}
		base.Start(null);
	}

	private void OnDisconnected(object sender, TextEventArgs e)
	{
	}

	protected override void OnPacketReady(PacketReader reader)
	{
		// The first packet is a handshake; every later packet is dispatched to the log.
		if (!base.IsRunning())
		{
			try
			{
				if (reader.ReadInt16() != 1)
				{
					// A wrong handshake marker closes the connection, yet reading goes on; any
					// read failure ends up in the catch below.
					this.CloseConnection(StringTable.Lookup(1354059861));
				}
				int maxVersion = reader.ReadInt32();
				int minVersion = reader.ReadInt32();
				// This side speaks version 1 only, so the server's range must contain 1, e.g. min
				// 1 and max 3 is accepted.
				if (minVersion > 1 || maxVersion < 1)
				{
					this.CloseConnection(string.Format(StringTable.Lookup(1354059836), 1, minVersion, maxVersion));
					return;
				}
				byte[] firstBlock = reader.ReadBytes(4);
				byte[] secondBlock = reader.ReadBytes(4);
				// The two 4-byte blocks are passed in reverse of the order they were read.
				base.SetDataSink(DataSink.Create(Connection.codec.GetKey(1), secondBlock, firstBlock, false, true));
				base.SetRunning(true);
				return;
			}
			catch
			{
				this.CloseConnection(StringTable.Lookup(1354059861));
				return;
			}
		}
		try
		{
			// A packet that fails to dispatch is dropped without closing the connection.
			Log.Dispatch((PacketKind)((int)reader.ReadInt16()), reader);
		}
		catch (Exception)
		{
		}
	}

	internal static BinaryPacketWriter CreateEnumValue(PacketKind source)
	{
		BinaryPacketWriter writer = new BinaryPacketWriter(source, true, true);
		return writer;
	}

	internal int id;

	private static readonly Counter counter = new Counter(0);

	private static readonly Codec codec = new Codec();

	private ClientConnection clientConnection;
}
