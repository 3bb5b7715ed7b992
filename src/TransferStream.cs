/*
 * Wraps one pipe of a device host, reading and writing byte buffers through the host's session,
 * either blocking or as Begin/End pairs, and aborting or flushing the pipe. Direction and open
 * state come from the shared registers object, whose PipeId also names the pipe in every session
 * call. Attach must run before any transfer, because it supplies the endpoint whose index each
 * call passes; until then Endpoint and Channel are null. Session failures surface as
 * HotKeyException wrapping the DeviceException.
 */
using System;

public sealed class TransferStream
{
	private DeviceRegisters registers;

	private readonly DeviceHost host;

	private EndpointInfo endpoint;

	private ChannelHandle channel;

	internal TransferStream(DeviceHost host, DeviceRegisters registers)
	{
		this.registers = registers;
		this.host = host;
		Channel(null);
	}

	public byte Status()
	{
		return registers.PipeId;
	}

	public DeviceHost Provider()
	{
		return host;
	}

	public int Code()
	{
		return registers.MaximumPacketSize;
	}

	public EndpointInfo Endpoint()
	{
		return endpoint;
	}

	private void Endpoint(EndpointInfo value)
	{
		endpoint = value;
	}

	public ChannelHandle Channel()
	{
		return channel;
	}

	private void Channel(ChannelHandle value)
	{
		channel = value;
	}

	/// <summary>
	/// Bit 0x80 of PipeId decides direction, so exactly one of CanWrite and CanRead is true: PipeId
	/// 0x81 reads, 0x01 writes.
	/// </summary>
	public bool CanWrite()
	{
		return (registers.PipeId & 0x80) == 0;
	}

	public bool CanRead()
	{
		return (registers.PipeId & 0x80) != 0;
	}

	/// <summary>
	/// If PipeType is neither Open nor Closed, IsOpen and IsClosed both return false.
	/// </summary>
	public bool IsOpen()
	{
		return registers.PipeType == ConnectionState.Open;
	}

	public bool IsClosed()
	{
		return registers.PipeType == ConnectionState.Closed;
	}

	public int Read(byte[] buffer)
	{
		return Read(buffer, 0, buffer.Length);
	}

	/// <summary>
	/// Returns the count the session reports; the initial -1 is never returned, since a failed read
	/// throws instead.
	/// </summary>
	public int Read(byte[] buffer, int offset, int size)
	{
		int result = -1;
		ValidateSendParameters(buffer, offset, size);
		try
		{
			Provider().WinUsbSession().ReadPipe(Endpoint().Index(), registers.PipeId, buffer, offset, size, out var bytesTransferred);
			result = (int)bytesTransferred;
		}
		catch (DeviceException e)
		{
			throw new HotKeyException(StringTable.Lookup(1354058362), e);
		}
		return result;
	}

	/// <summary>
	/// Used by Read and BeginRead: the pipe must be readable, offset must lie inside the buffer,
	/// and offset plus size must not pass its end. An 8-byte buffer with offset 4 and size 4
	/// passes, but an empty buffer always throws, even with size 0.
	/// </summary>
	private void ValidateSendParameters(byte[] buffer, int offset, int size)
	{
		if (!CanRead())
		{
			throw new NotSupportedException(StringTable.Lookup(1354058330));
		}
		int num = buffer.Length;
		if (offset < 0 || offset >= num)
		{
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1354058276), StringTable.Lookup(1354058271));
		}
		if (size < 0 || offset + size > num)
		{
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1354058718), StringTable.Lookup(1354058705));
		}
	}

	/// <summary>
	/// Applies the same range rules for Write and BeginWrite, but requires a writable pipe.
	/// </summary>
	private void ValidateReceiveParameters(byte[] buffer, int offset, int size)
	{
		if (!CanWrite())
		{
			throw new NotSupportedException(StringTable.Lookup(1354058640));
		}
		int num = buffer.Length;
		if (offset < 0 || offset >= num)
		{
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1354058592), StringTable.Lookup(1354058587));
		}
		if (size < 0 || offset + size > num)
		{
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1354058523), StringTable.Lookup(1354058510));
		}
	}

	/// <summary>
	/// The operation is disposed if anything throws before it is returned; once returned, the
	/// caller must hand it to EndRead, which disposes it.
	/// </summary>
	public IAsyncResult BeginRead(byte[] buffer, int offset, int size, AsyncCallback callback, object state)
	{
		ValidateSendParameters(buffer, offset, size);
		AsyncOperation sendData = new AsyncOperation(callback, state);
		try
		{
			Provider().WinUsbSession().ReadPipeOverlapped(Endpoint().Index(), registers.PipeId, buffer, offset, size, sendData);
		}
		catch (DeviceException e)
		{
			sendData.Dispose();
			throw new HotKeyException(StringTable.Lookup(1354058362), e);
		}
		catch (Exception)
		{
			sendData.Dispose();
			throw;
		}
		return sendData;
	}

	/// <summary>
	/// Null or foreign results throw before the try, so they are not disposed. Otherwise it blocks
	/// until the transfer completes, wraps any stored error in HotKeyException, and disposes the
	/// operation on every path.
	/// </summary>
	public int EndRead(IAsyncResult asyncResult)
	{
		int result;
		if (asyncResult == null)
		{
			throw new NullReferenceException(StringTable.Lookup(1354058820));
		}
		if (!(asyncResult is AsyncOperation sendData))
		{
			throw new ArgumentException(StringTable.Lookup(1354057934));
		}
		try
		{
			if (!sendData.IsCompleted)
			{
				sendData.AsyncWaitHandle.WaitOne();
			}
			if (sendData.Error() != null)
			{
				throw new HotKeyException(StringTable.Lookup(1354057859), sendData.Error());
			}
			int bytesSent = sendData.BytesTransferred();
			result = bytesSent;
		}
		finally
		{
			sendData.Dispose();
		}
		return result;
	}

	public void Write(byte[] buffer)
	{
		Write(buffer, 0, buffer.Length);
	}

	public void Write(byte[] buffer, int offset, int size)
	{
		ValidateReceiveParameters(buffer, offset, size);
		try
		{
			Provider().WinUsbSession().WritePipe(Endpoint().Index(), registers.PipeId, buffer, offset, size);
		}
		catch (DeviceException e)
		{
			throw new HotKeyException(StringTable.Lookup(1354057809), e);
		}
	}

	public IAsyncResult BeginWrite(byte[] buffer, int offset, int size, AsyncCallback callback, object state)
	{
		ValidateReceiveParameters(buffer, offset, size);
		AsyncOperation sendData = new AsyncOperation(callback, state);
		try
		{
			Provider().WinUsbSession().WritePipeOverlapped(Endpoint().Index(), registers.PipeId, buffer, offset, size, sendData);
		}
		catch (DeviceException e)
		{
			sendData.Dispose();
			throw new HotKeyException(StringTable.Lookup(1354057809), e);
		}
		catch (Exception)
		{
			sendData.Dispose();
			throw;
		}
		return sendData;
	}

	/// <summary>
	/// Mirrors EndRead for writes and returns the operation's transferred byte count.
	/// </summary>
	public int EndWrite(IAsyncResult asyncResult)
	{
		int result;
		if (asyncResult == null)
		{
			throw new NullReferenceException(StringTable.Lookup(1354058820));
		}
		if (!(asyncResult is AsyncOperation sendData))
		{
			throw new ArgumentException(StringTable.Lookup(1354057776));
		}
		try
		{
			if (!sendData.IsCompleted)
			{
				sendData.AsyncWaitHandle.WaitOne();
			}
			if (sendData.Error() != null)
			{
				throw new HotKeyException(StringTable.Lookup(1354058214), sendData.Error());
			}
			int bytesSent = sendData.BytesTransferred();
			result = bytesSent;
		}
		finally
		{
			sendData.Dispose();
		}
		return result;
	}

	/// <summary>
	/// Unlike FlushAsync, this checks no direction and aborts the pipe whichever way it points.
	/// </summary>
	public void Flush()
	{
		try
		{
			Provider().WinUsbSession().AbortPipe(Endpoint().Index(), registers.PipeId);
		}
		catch (DeviceException e)
		{
			throw new HotKeyException(StringTable.Lookup(1354058171), e);
		}
	}

	/// <summary>
	/// Allowed only on a readable pipe, and it calls FlushPipe rather than AbortPipe.
	/// </summary>
	public void FlushAsync()
	{
		if (!CanRead())
		{
			throw new NotSupportedException(StringTable.Lookup(1354058143));
		}
		try
		{
			Provider().WinUsbSession().FlushPipe(Endpoint().Index(), registers.PipeId);
		}
		catch (DeviceException e)
		{
			throw new HotKeyException(StringTable.Lookup(1354058091), e);
		}
	}

	/// <summary>
	/// The endpoint is stored first because the new ChannelHandle is built from its index together
	/// with PipeId.
	/// </summary>
	internal void Attach(EndpointInfo value)
	{
		Endpoint(value);
		Channel(new ChannelHandle(Provider(), Endpoint().Index(), registers.PipeId));
	}
}

/// <summary>
/// A type can carry at most one ProtocolAttribute.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false)]
internal sealed class ProtocolAttribute : AttributeBase
{
	private MemberSerialization dialect;

	/// <summary>
	/// The nullable fields stay null until their property is set, so internal code can tell an
	/// unset option from one set to its default; the getters return the default either way.
	/// </summary>
	internal MissingMemberHandling? timeout;

	internal Required? priority;

	internal NullValueHandling? parity;

	public ProtocolAttribute(MemberSerialization dialect)
	{
		MemberSerialization = dialect;
	}

	public MemberSerialization MemberSerialization
	{
		get
		{
			return dialect;
		}
		set
		{
			dialect = value;
		}
	}

	public MissingMemberHandling Timeout
	{
		get
		{
			return timeout.GetValueOrDefault();
		}
		set
		{
			timeout = value;
		}
	}

	public NullValueHandling NullValueHandling
	{
		get
		{
			return parity.GetValueOrDefault();
		}
		set
		{
			parity = value;
		}
	}

	public Required Required
	{
		get
		{
			return priority.GetValueOrDefault();
		}
		set
		{
			priority = value;
		}
	}
}
