/*
 * Carries binary packets over one TCP socket using SocketAsyncEventArgs, with one args object for
 * sending and one for receiving. Outgoing segments wait in a queue, and a single send chain
 * guarded by the sending flag writes them in order, returning each finished array to the shared
 * pool. Incoming bytes go to a PacketReader; each complete packet is decrypted by the data sink
 * and handed to OnPacketReady. AttachSocket must come before Start, which sets the sink and starts
 * receiving. CloseConnection raises disconnected, closes the socket and disposes the buffers and
 * args.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;

internal partial class SocketConnection : IDisposable
{
	/// <summary>
	/// Set while a send chain owns sendArgs and sendOffset; Send starts a chain only when it can
	/// switch this flag.
	/// </summary>
	private readonly ToggleFlag sending = new ToggleFlag(false);

	private readonly ConcurrentQueue<ArraySegment<byte>> sendQueue = new ConcurrentQueue<ArraySegment<byte>>();

	private readonly SocketAsyncEventArgs sendArgs;

	/// <summary>
	/// Rented from bufferPool at 1024 bytes and given back in ReleaseResources.
	/// </summary>
	private byte[] receiveBuffer;

	private readonly SocketAsyncEventArgs receiveArgs;

	private readonly PacketReader reader = new PacketReader();

	private Socket socket;

	private DataSink dataSink;

	private bool running;

	private bool disposed;

	public ToggleFlag Closing = new ToggleFlag(false);

	public ToggleFlag Paused = new ToggleFlag(false);

	public IPEndPoint RemoteEndPoint;

	public IPEndPoint LocalEndPoint;

	private EventHandler<TextEventArgs> disconnected;

	private EventHandler<SocketErrorEventArgs> socketError;

	private static ArrayPool<byte> bufferPool = ArrayPool<byte>.Instance();

	/// <summary>
	/// Bytes already sent from the segment at the head of sendQueue; after 60 of 100 bytes, the
	/// next send starts 60 bytes in and covers 40.
	/// </summary>
	private int sendOffset;

	public SocketConnection()
	{
		sendArgs = new SocketAsyncEventArgs();
		receiveArgs = new SocketAsyncEventArgs();
		sendArgs.Completed += new EventHandler<SocketAsyncEventArgs>(OnSendCompleted);
		receiveArgs.Completed += new EventHandler<SocketAsyncEventArgs>(OnReceiveCompleted);
	}

	public void AddDisconnected(EventHandler<TextEventArgs> handler)
	{
		EventHandler<TextEventArgs> current = disconnected;
		EventHandler<TextEventArgs> expected;
		do
		{
			expected = current;
			var combined = (EventHandler<TextEventArgs>)Delegate.Combine(expected, handler);
			// If another thread changed the field between the read and CompareExchange, the loop
			// retries with the value it found, so no concurrent add or remove is lost.
			current = Interlocked.CompareExchange(ref disconnected, combined, expected);
		}
		while (current != expected);
	}

	public void RemoveDisconnected(EventHandler<TextEventArgs> handler)
	{
		EventHandler<TextEventArgs> current = disconnected;
		EventHandler<TextEventArgs> expected;
		do
		{
			expected = current;
			var remaining = (EventHandler<TextEventArgs>)Delegate.Remove(expected, handler);
			current = Interlocked.CompareExchange(ref disconnected, remaining, expected);
		}
		while (current != expected);
	}

	/// <summary>
	/// Adds to socketError, which ProcessSendResult raises on a failed operation; the overload is
	/// chosen by handler type.
	/// </summary>
	public void AddDisconnected(EventHandler<SocketErrorEventArgs> handler)
	{
		EventHandler<SocketErrorEventArgs> current = socketError;
		EventHandler<SocketErrorEventArgs> expected;
		do
		{
			expected = current;
			var combined = (EventHandler<SocketErrorEventArgs>)Delegate.Combine(expected, handler);
			current = Interlocked.CompareExchange(ref socketError, combined, expected);
		}
		while (current != expected);
	}

	public void RemoveDisconnected(EventHandler<SocketErrorEventArgs> handler)
	{
		EventHandler<SocketErrorEventArgs> current = socketError;
		EventHandler<SocketErrorEventArgs> expected;
		do
		{
			expected = current;
			var remaining = (EventHandler<SocketErrorEventArgs>)Delegate.Remove(expected, handler);
			current = Interlocked.CompareExchange(ref socketError, remaining, expected);
		}
		while (current != expected);
	}

	protected PacketReader GetReadBuffer()
	{
		return reader;
	}

	protected DataSink GetDataSink()
	{
		return dataSink;
	}

	protected void SetDataSink(DataSink sink)
	{
		dataSink = sink;
	}

	public bool IsConnected()
	{
		return socket?.Connected ?? false;
	}

	public bool IsRunning()
	{
		return running;
	}

	protected void SetRunning(bool value)
	{
		running = value;
	}

	public bool IsDisposed()
	{
		return disposed;
	}

	private void SetDisposed(bool value)
	{
		disposed = value;
	}

	public IPAddress GetRemoteAddress()
	{
		return RemoteEndPoint?.Address ?? IPAddress.None;
	}

	public string GetRemoteEndPointText()
	{
		return RemoteEndPoint?.ToString() ?? "";
	}

	public void AttachSocket(Socket newSocket)
	{
		if (socket != null)
		{
			throw new InvalidOperationException("This transport is already using a socket for its communications");
		}
		socket = ((newSocket != null) ? newSocket : throw new ArgumentNullException("socket"));
		socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, Convert.ToInt32(true));
		SetKeepAlive(true, TimedLoop.ReportInterval(), TimedLoop.HeartbeatInterval());
		RemoteEndPoint = (socket.RemoteEndPoint as IPEndPoint);
		LocalEndPoint = (socket.LocalEndPoint as IPEndPoint);
	}

	/// <summary>
	/// TCP keep-alive: the first probe after time without traffic, then one every interval.
	/// </summary>
	private void SetKeepAlive(bool on, TimeSpan time, TimeSpan interval)
	{
		// Three 32-bit values in machine byte order: on/off at offset 0, then time at 4 and
		// interval at 8, both in milliseconds, so 30 seconds becomes 30000.
		byte[] values = new byte[12];
		BitConverter.GetBytes(on ? 1u : 0u).CopyTo(values, 0);
		BitConverter.GetBytes((uint)time.TotalMilliseconds).CopyTo(values, 4);
		BitConverter.GetBytes((uint)interval.TotalMilliseconds).CopyTo(values, 8);
		socket.IOControl(IOControlCode.KeepAliveValues, values, null);
	}

	public void Start(DataSink sink)
	{
		if (socket == null)
		{
			throw new InvalidOperationException("This transport isn't using any socket for its communications");
		}
		SetDataSink(sink);
		StartReceiving();
	}

	/// <summary>
	/// Reached from both the send and receive paths after a transfer of zero or fewer bytes; it
	/// closes the connection and also raises socketError when the operation reported one.
	/// </summary>
	protected void ProcessSendResult(SocketAsyncEventArgs args)
	{
		if (args == null)
		{
			throw new ArgumentNullException("token");
		}
		if (args.BytesTransferred >= 0)
		{
			CloseConnection(StringTable.Lookup(1354049213));
		}
		if (args.SocketError != SocketError.Success)
		{
			socketError?.Invoke(this, new SocketErrorEventArgs(args.SocketError));
		}
	}

	public virtual void CloseConnection(string reason)
	{
		// Closing is switched first, so later calls return here and the send and receive loops,
		// which check Closing, stop.
		if (!Closing.TrySwitch(false))
		{
			return;
		}
		try
		{
			disconnected?.Invoke(this, new TextEventArgs(reason));
			socket?.Close();
			Dispose();
		}
		catch (Exception ex)
		{
			// Failures while closing are logged rather than thrown, since this runs from socket
			// completion callbacks.
			FormRegistry.LogErrorTagged(ex.ToString(), string.Empty);
		}
	}

	public void Send(BinaryPacketWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("message");
		}
		// Writes made before the connection is marked running, or after Closing is set, are
		// dropped without notice.
		if (!IsRunning() || Closing.IsSet())
		{
			return;
		}
		ArraySegment<byte> segment = writer.ToArraySegment();
		// Only little-endian writers are encrypted, and always before the segment is queued.
		if (writer.IsLittleEndian())
		{
			GetDataSink().Encrypt(segment);
		}
		sendQueue.Enqueue(segment);
		// Only the caller that switches sending starts a chain; others leave their segment in the
		// queue for the chain already running.
		if (sending.TrySwitch(false))
		{
			sendOffset = 0;
			SendPending();
		}
	}

	private void SendPending()
	{
		PrepareSendBuffer();
		try
		{
			// SendAsync returning false means it finished synchronously and no Completed event
			// will fire, so the result is handled here and the loop sends the next part; true
			// hands over to OnSendCompleted.
			while (!Closing.IsSet() && !socket.SendAsync(sendArgs) && ContinueSending(sendArgs) && !Closing.IsSet())
			{
			}
		}
		catch (ObjectDisposedException ex)
		{
			FormRegistry.CaptureError(ex);
		}
	}

	private void PrepareSendBuffer()
	{
		// With an empty queue, sendArgs keeps its previous buffer.
		if (sendQueue.TryPeek(out var result))
		{
			sendArgs.SetBuffer(result.Array, result.Offset + sendOffset, result.Count - sendOffset);
		}
	}

	private bool ContinueSending(SocketAsyncEventArgs args)
	{
		if (HandleSendCompleted(args))
		{
			PrepareSendBuffer();
			return true;
		}
		return false;
	}

	private void OnSendCompleted(object sender, SocketAsyncEventArgs args)
	{
		if (HandleSendCompleted(args))
		{
			SendPending();
		}
	}

	/// <summary>
	/// Returns true when bytes remain and this chain should go on sending them.
	/// </summary>
	private bool HandleSendCompleted(SocketAsyncEventArgs args)
	{
		if (Closing.IsSet())
		{
			return false;
		}
		int bytesTransferred = args.BytesTransferred;
		// Zero bytes means the peer closed or the send failed, so the connection is closed and the
		// chain stops.
		if (bytesTransferred <= 0)
		{
			ProcessSendResult(args);
			return false;
		}
		try
		{
			sendOffset += bytesTransferred;
			// A 100-byte segment sent as 60 then 40 bytes reaches sendOffset 100 on the second
			// completion; it is then dequeued, its array returned to the pool and the offset
			// reset.
			if (sendQueue.TryPeek(out var result) && result.Count == sendOffset)
			{
				sendQueue.TryDequeue(out result);
				bufferPool.Return(result.Array, false);
				sendOffset = 0;
			}
			if (!sendQueue.IsEmpty)
			{
				return true;
			}
		}
		catch (Exception e)
		{
			FormRegistry.LogDebugTagged(e.ToString(), "");
		}
		// Cleared after the queue looked empty; a Send that enqueued meanwhile saw the flag still
		// set, so this chain takes its segment back up when it can set the flag again.
		sending.SetValue(false);
		return !sendQueue.IsEmpty && sending.TrySwitch(false);
	}

	private void AllocateReceiveBuffer()
	{
		// Every receive reuses this one 1024-byte buffer; ProcessInput sees only the bytes filled
		// by the last receive, starting at 0.
		receiveBuffer = bufferPool.Rent(1024);
		receiveArgs.SetBuffer(receiveBuffer, 0, 1024);
	}

	public void StartReceiving()
	{
		AllocateReceiveBuffer();
		ReceiveLoop();
	}

	private void ReceiveLoop()
	{
		try
		{
			// The same synchronous-completion loop as sending; OnReceiveCompleted resumes it after
			// an asynchronous receive.
			while (!Closing.IsSet() && !socket.ReceiveAsync(receiveArgs) && ProcessReceive(receiveArgs) && !Closing.IsSet())
			{
			}
		}
		catch (ObjectDisposedException ex)
		{
			FormRegistry.CaptureError(ex);
		}
	}

	private void OnReceiveCompleted(object sender, SocketAsyncEventArgs args)
	{
		if (ProcessReceive(args))
		{
			ReceiveLoop();
		}
	}

	private bool ProcessReceive(SocketAsyncEventArgs args)
	{
		return HandleReceive(args);
	}

	private bool HandleReceive(SocketAsyncEventArgs args)
	{
		if (Closing.IsSet())
		{
			return false;
		}
		int bytesTransferred = args.BytesTransferred;
		// A zero-byte receive is the peer's orderly shutdown; it goes through ProcessSendResult,
		// which closes the connection.
		if (bytesTransferred <= 0)
		{
			ProcessSendResult(args);
			return false;
		}
		try
		{
			ProcessInput(new ArraySegment<byte>(args.Buffer, 0, bytesTransferred));
			return true;
		}
		catch (Exception e)
		{
			FormRegistry.LogDebugTagged(e.ToString(), "");
			return false;
		}
	}

	/// <summary>
	/// Override to handle each complete packet; the reader is reset after this returns unless the
	/// handler started closing.
	/// </summary>
	protected virtual void OnPacketReady(PacketReader packet)
	{
	}

	protected void ProcessInput(ArraySegment<byte> data)
	{
		// num is the read position in data and num2 the bytes still unread; if FeedSegment takes
		// 120 of 300 bytes and completes a packet, it is dispatched and the other 180 go into the
		// reset reader.
		int num = 0;
		int num2 = data.Count;
		while (num2 != 0)
		{
			int num3 = GetReadBuffer().FeedSegment(data, num);
			if (num3 >= 0)
			{
				num += num3;
				num2 -= num3;
				// The reader being in ReadTypeLength after a feed is what triggers decrypt and
				// dispatch here.
				if (GetReadBuffer().GetState() == ReadState.ReadTypeLength)
				{
					GetDataSink()?.Decrypt(GetReadBuffer());
					OnPacketReady(GetReadBuffer());
					if (!Closing.IsSet())
					{
						GetReadBuffer().Reset();
					}
				}
			}
			else
			{
				// A negative count from FeedSegment closes the connection and drops the rest of
				// data.
				CloseConnection(StringTable.Lookup(1354049160));
				return;
			}
		}
	}

	public void Dispose()
	{
		ReleaseResources(true);
	}

	protected virtual void ReleaseResources(bool disposing)
	{
		// disposed is set first so a second call does nothing; the receive buffer goes back to the
		// pool last.
		if (!IsDisposed() && disposing)
		{
			SetDisposed(true);
			sendArgs.Dispose();
			receiveArgs.Dispose();
			socket?.Dispose();
			GetReadBuffer().Dispose();
			if (receiveBuffer != null)
			{
				bufferPool.Return(receiveBuffer, false);
			}
		}
	}

	public override string ToString()
	{
		return "#" + (RemoteEndPoint?.ToString() ?? "<unknown>");
	}
}
