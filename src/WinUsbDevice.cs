/*
 * Wraps one WinUSB device. OpenDevice opens the path, initializes WinUSB and collects every
 * associated interface handle. Descriptor, control, pipe and policy calls then address an
 * interface by index, with 0 as the default handle. Blocking calls throw DeviceException when the
 * native call fails. Overlapped variants pack an AsyncOperation into a NativeOverlapped and finish
 * it either at once or later in _TransferCompleted on a thread-pool I/O thread. The object owns
 * the file handle and all WinUSB handles until Dispose frees them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;



internal sealed class WinUsbDevice : IDisposable
{
	#region IDisposable Implementation 

	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}

	protected void DisposeCore(bool disposing)
	{
		// Repeat calls return here, so Dispose can run more than once without freeing handles
		// twice.
		if (this.disposed)
		{
			return;
		}
		// Only the SafeFileHandle depends on disposing. FreeDevice runs in both cases because the
		// WinUSB handles are raw IntPtr values held only in this object's fields.
		if (disposing)
		{
			if (this.safeHandle != null && !this.safeHandle.IsInvalid)
			{
				this.safeHandle.Dispose();
			}
			this.safeHandle = null;
		}
		this.FreeDevice();
		this.disposed = true;
	}
	#endregion Dispose
	#region Utilities 

    /// <summary>
    /// Frees the associated interface handles before the default one, then clears both fields so a
    /// second call frees nothing again.
    /// </summary>
    private void FreeDevice()
	{
		if (this.interfaceHandles != null)
		{
			for (int i = 0; i < this.interfaceHandles.Length; i++)
			{
				WinUsbDevice.WinUsb_Free(this.interfaceHandles[i]);
			}
			this.interfaceHandles = null;
		}
		if (this.handle != IntPtr.Zero)
		{
			WinUsbDevice.WinUsb_Free(this.handle);
		}
		this.handle = IntPtr.Zero;
	}
	#endregion
	#region Device to host transfers 

	public DeviceDescriptor GetDeviceDescriptor()
	{
		// The expected size is the marshalled size of DeviceDescriptor; a reply of any other
		// length is an error even though the call succeeded.
		uint num = (uint)Marshal.SizeOf(typeof(DeviceDescriptor));
		DeviceDescriptor result;
		uint num2;
		// Descriptor type 1 with index 0 and language 0 requests the standard USB device
		// descriptor.
		if (!WinUsbDevice.WinUsb_GetDescriptor(this.handle, 1, 0, 0, out result, num, out num2))
		{
			throw DeviceException.FromLastError(StringTable.Lookup(1354056396));
		}
		if (num2 != num)
		{
			throw DeviceException.FromLastError(StringTable.Lookup(1354056359));
		}
		return result;
	}
	/// <summary>
	/// Fetches a string descriptor (type 3) into buffer and returns the length held in its first
	/// byte, which must equal the number of bytes transferred. USB string descriptors start with a
	/// length byte and a type byte, followed by UTF-16LE text. A zero-byte transfer is rejected
	/// before buffer[0] is read.
	/// </summary>
	private int GetStringDescriptor(byte index, ushort languageId, byte[] buffer)
	{
		uint transferred;
		if (!WinUsbDevice.WinUsb_GetDescriptor(this.handle, 3, index, languageId, buffer, (uint)buffer.Length, out transferred))
		{
			throw DeviceException.FromLastError(StringTable.Lookup(1354056319) + index.ToString() + StringTable.Lookup(1354056275));
		}
		if (transferred == 0u)
		{
			throw new DeviceException(StringTable.Lookup(1354056260));
		}
		byte length = buffer[0];
		if (length != transferred)
		{
			throw new DeviceException(StringTable.Lookup(1354056208));
		}
		return length;
	}
	/// <summary>
	/// Get the an array of language id's associated with the device string descriptors.
	/// These ID's can be passed to ReadStringDescriptor to retrieve the specific strings.
	/// </summary>
	/// <returns>Array of language ID's</returns>
	public ushort[] ReadLanguageIds()
	{
		// 256 bytes covers any string descriptor, because its length field is a single byte.
		byte[] array = new byte[256];
		int num = this.GetStringDescriptor(0, 0, array);
		// Drops the two header bytes; the rest must be whole 16-bit IDs. A length of 6 leaves 4
		// bytes and yields two IDs, while a length of 5 throws.
		num -= 2;
		if (num < 0 || num % 2 != 0)
		{
			throw new DeviceException(StringTable.Lookup(1354056669));
		}
		ushort[] array2 = new ushort[num / 2];
		Buffer.BlockCopy(array, 2, array2, 0, num);
		return array2;
	}
	/// <summary>
	/// Read a string from the device string descriptors.
	/// </summary>
	/// <param name="stringIndex">Index of the string descriptor</param>
	/// <param name="languageId">Target language id</param>
	/// <returns>The string, or null when the descriptor is empty</returns>
	public string ReadStringDescriptor(byte stringIndex, ushort languageId)
	{
		byte[] array = new byte[256];
		int num = this.GetStringDescriptor(stringIndex, languageId, array);
		// A length of 1 gives null, a length of 2 gives an empty string, and a length of 12 gives
		// five characters.
		num -= 2;
		if (num < 0)
		{
			return null;
		}
		return new string(Encoding.Unicode.GetChars(array, 2, num));
	}
	/// <summary>
	/// Send a setup packet to the device.
	/// </summary>
	/// <param name="requestType">Setup packet request type</param>
	/// <param name="request">Setup packet request</param>
	/// <param name="value">Setup packet value</param>
	/// <param name="index">Setup packet index</param>
	/// <param name="buffer"></param>
	public void SendControlRequest(byte requestType, byte request, ushort value, ushort index, ushort length, byte[] buffer)
	{
		// SetupPacket is passed by value. buffer must hold at least length bytes, because length
		// alone is given to the driver as the buffer size.
		uint num = 0u;
		SetupPacket setupPacket;

        setupPacket.RequestType = requestType;
        setupPacket.Request = request;
        setupPacket.Value = value;
        setupPacket.Index = index;
        setupPacket.Length = length;

        if (!WinUsbDevice.WinUsb_ControlTransfer(this.handle, setupPacket, buffer, length, ref num, IntPtr.Zero))
		{
			throw DeviceException.FromLastError(StringTable.Lookup(1354056615));
		}
	}
	#endregion
	#region Interface
	/// <summary>
	/// Setup the device for communication.
	/// Opens the default device interface.
	/// </summary>
	/// <param name="path">Native path of the device</param>
	public void OpenDevice(string path)
	{
		try
		{
			// Opens an existing device for read and write, shared for read and write, with the
			// overlapped flag set. That flag is what lets the handle be bound to the thread pool
			// and used for overlapped transfers.
			SafeFileHandle safeFileHandle = NativeFile.CreateFile(path, 3221225472u, 3, IntPtr.Zero, 3, 1073741952, 0);
			this.safeHandle = safeFileHandle;
			if (this.safeHandle.IsInvalid)
			{
				throw DeviceException.FromLastError(StringTable.Lookup(1354056567));
			}
			// InitializeDevice reads safeHandle, so it must be stored first.
			this.InitializeDevice();
		}
		catch (Exception)
		{
			// Any failure, including one inside InitializeDevice, releases whatever was obtained
			// so far and rethrows, leaving no handles open.
			if (this.safeHandle != null)
			{
				this.safeHandle.Dispose();
				this.safeHandle = null;
			}
			this.FreeDevice();
			throw;
		}
	}
	/// <summary>
	/// Get the device interface handle.
	/// </summary>
	/// <param name="interface">Index of target device interface.  Index 0 is the default interface.</param>
	/// <returns>Interface handle</returns>
	private IntPtr GetInterfaceHandle(int @interface)
	{
		// Index n above 0 selects the nth associated interface; with two associated interfaces,
		// index 2 reads interfaceHandles[1]. A negative index or one at or past GetInterfaceCount
		// throws IndexOutOfRangeException. Any nonzero index used before OpenDevice hits a null
		// array.
		if (@interface == 0)
		{
			return this.handle;
		}
		return this.interfaceHandles[@interface - 1];
	}
	public int GetInterfaceCount()
	{
		// The default interface always counts, so the result is 1 before OpenDevice or after
		// disposal.
		int num = 1;
		int num2;
		if (this.interfaceHandles != null)
		{
			num2 = this.interfaceHandles.Length;
		}
		else
		{
			num2 = 0;
		}
		return num + num2;
	}
	/// <summary>
	/// Query the device interface descriptor.
	/// </summary>
	/// <param name="interface">Device interface index</param>
	/// <param name="descriptor">Device interface descriptor</param>
	/// <param name="pipeInformation">Pipe information for each endpoint</param>
	public void QueryInterface(int @interface, out InterfaceDescriptor descriptor, out DeviceRegisters[] pipeInformation)
	{
        var list = new List<DeviceRegisters>();
		// Only alternate setting 0 is queried, both for the interface descriptor and for its
		// pipes.
		if (!WinUsbDevice.WinUsb_QueryInterfaceSettings(this.GetInterfaceHandle(@interface), 0, out descriptor))
		{
			throw DeviceException.FromLastError(StringTable.Lookup(1354056522));
		}
		IntPtr interfaceHandle = this.GetInterfaceHandle(@interface);
		// Pipe indexes run from 0 to NumEndpoints - 1; the first failing query throws, so the
		// caller never receives a partial array.
		for (byte pipeIndex = 0; pipeIndex < descriptor.NumEndpoints; pipeIndex++)
		{
            DeviceRegisters item;
            bool flag = WinUsbDevice.WinUsb_QueryPipe(interfaceHandle, 0, pipeIndex, out item);
            list.Add(item);
			if (!flag)
			{
				throw DeviceException.FromLastError(StringTable.Lookup(1354056466));
			}
		}
		pipeInformation = list.ToArray();
	}
	private void InitializeDevice()
	{
		// WinUsb_Initialize writes the default interface handle straight into the handle field.
		if (!WinUsbDevice.WinUsb_Initialize(this.safeHandle, ref this.handle))
		{
			throw DeviceException.FromLastError(StringTable.Lookup(1354055902));
		}
		List<IntPtr> list = new List<IntPtr>();
		byte associatedInterfaceIndex = 0;
		try
		{
			// Associated interfaces are requested at index 0, 1, 2 and so on. Error 259,
			// ERROR_NO_MORE_ITEMS, ends the list normally; any other error throws.
			while (true)
			{
				IntPtr associatedHandle = IntPtr.Zero;
				if (!WinUsbDevice.WinUsb_GetAssociatedInterface(this.handle, associatedInterfaceIndex, out associatedHandle))
				{
					if (Marshal.GetLastWin32Error() == 259)
					{
						break;
					}
					throw DeviceException.FromLastError(StringTable.Lookup(1354055831));
				}
				else
				{
					list.Add(associatedHandle);
					associatedInterfaceIndex += 1;
				}
			}
		}
		finally
		{
			// Stored in finally so that handles collected before an error are still in
			// interfaceHandles when OpenDevice's catch calls FreeDevice.
			this.interfaceHandles = list.ToArray();
		}
		// Binding the file handle to the thread-pool completion port routes finished overlapped
		// transfers to _TransferCompleted.
		ThreadPool.BindHandle(this.safeHandle);
	}
	/// <summary>
	/// Handles what an overlapped call returns at once. Error 997, ERROR_IO_PENDING, means the
	/// transfer is under way: nothing is freed, and completion arrives in _TransferCompleted. Any
	/// other failure frees the NativeOverlapped and throws. An immediate success frees it and
	/// completes result with the returned byte count.
	/// </summary>
	private unsafe void Transfer_Callback(bool success, string operation, NativeOverlapped* overlapped, AsyncOperation result, int transferredBytes)
	{
		if (!success)
		{
			if (Marshal.GetLastWin32Error() != 997)
			{
				Overlapped.Unpack(overlapped);
				Overlapped.Free(overlapped);
				throw DeviceException.FromLastError(operation);
			}
		}
		else
		{
			Overlapped.Unpack(overlapped);
			Overlapped.Free(overlapped);
			result.Complete(true, null, transferredBytes, false);
		}
	}
	public unsafe void SendControlRequestAsync(byte requestType, byte request, ushort value, ushort index, ushort length, byte[] buffer, AsyncOperation result)
	{
		// num only means something when the call finishes at once; a pending transfer reports its
		// count later through _TransferCompleted.
		uint num = 0u;
        SetupPacket setupPacket;
        setupPacket.RequestType = requestType;
        setupPacket.Request = request;
        setupPacket.Value = value;
        setupPacket.Index = index;
        setupPacket.Length = length;

        Overlapped overlapped = new Overlapped();
		overlapped.AsyncResult = result;
		NativeOverlapped* ptr = null;
		// Pack pins buffer for the life of the I/O and ties completion to _TransferCompleted. The
		// pointer must be freed exactly once, by Transfer_Callback or by _TransferCompleted.
		ptr = overlapped.Pack(new IOCompletionCallback(this._TransferCompleted), buffer);
		bool success = WinUsbDevice.WinUsb_ControlTransfer(this.handle, setupPacket, buffer, length, ref num, ptr);
		this.Transfer_Callback(success, StringTable.Lookup(1354056122), ptr, result, (int)num);
	}
    /// <summary>
    /// Runs on a thread-pool I/O thread when an overlapped transfer ends. A nonzero error code
    /// becomes an exception passed to AsyncOperation.Complete, not thrown here.
    /// </summary>
    private unsafe void _TransferCompleted(uint error, uint transferredBytes, NativeOverlapped* overlapped)
    {
        Exception exceptionResult = null;
        try
        {
            if (error != 0u)
            {
                exceptionResult = DeviceException.FromErrorCode(StringTable.Lookup(1354056063), (int)error);
            }
            // Unpack must come before Free to recover the managed Overlapped and the
            // AsyncOperation stored in it.
            Overlapped overlapped2 = Overlapped.Unpack(overlapped);
            AsyncOperation asyncOperation = (AsyncOperation)overlapped2.AsyncResult;
            NativeOverlapped* ptr = overlapped;
            Overlapped.Free(ptr);
            // Clearing the pointer after Free keeps the finally block from freeing it again; that
            // block frees only if Unpack or the cast threw first.
            overlapped = null;
            asyncOperation.Complete(false, exceptionResult, (int)transferredBytes, true);
        }
        finally
        {
            if (overlapped != null)
            {
                Overlapped.Unpack(overlapped);
                Overlapped.Free(overlapped);
            }
        }
    }

    /// <summary>
    /// Abort any outstanding read or write operations on the target pipe.
    /// </summary>
    /// <param name="interface">Index of the interface</param>
    public void AbortPipe(int @interface, byte pipeId)
	{
		// The interface index goes through GetInterfaceHandle, so a bad index throws before the
		// native call.
		if (!WinUsbDevice.WinUsb_AbortPipe(this.GetInterfaceHandle(@interface), pipeId))
		{
			throw DeviceException.FromLastError(StringTable.Lookup(1354056005));
		}
	}
    public void FlushPipe(int @interface, byte pipeId)
    {
        if (!WinUsbDevice.WinUsb_FlushPipe(this.GetInterfaceHandle(@interface), pipeId))
        {
            throw DeviceException.FromLastError(StringTable.Lookup(1354059503));
        }
    }
    /// <summary>
    /// Reads up to bytesToRead bytes into buffer at offset and waits for the transfer to end.
    /// </summary>
    public unsafe void ReadPipe(int @interface, byte pipeId, byte[] buffer, int offset, int bytesToRead, out uint bytesRead)
    {
        bool success;
        // fixed pins buffer only during the native call, which is enough because a blocking read
        // is done when it returns. offset and bytesToRead are not checked, so the caller must keep
        // offset + bytesToRead within buffer.
        fixed (byte* pBuffer = buffer)
        {
            success = WinUsbDevice.WinUsb_ReadPipe(this.GetInterfaceHandle(@interface), pipeId, pBuffer + offset, (uint)bytesToRead, out bytesRead, IntPtr.Zero);
        }
        if (!success)
        {
            throw DeviceException.FromLastError("Reading the pipe failed.");
        }
    }

    /// <summary>
    /// Starts a read and returns; result completes when the transfer ends, as in
    /// SendControlRequestAsync.
    /// </summary>
    public unsafe void ReadPipeOverlapped(int @interface, byte pipeId, byte[] buffer, int offset, int bytesToRead, AsyncOperation result)
    {
        Overlapped overlapped = new Overlapped();
        overlapped.AsyncResult = result;
        // Passing buffer to Pack keeps it pinned after the fixed block ends, since a pending read
        // writes into it later.
        NativeOverlapped* ptr = overlapped.Pack(new IOCompletionCallback(this._TransferCompleted), buffer);
        uint transferred;
        bool success;
        fixed (byte* pBuffer = buffer)
        {
            success = WinUsbDevice.WinUsb_ReadPipe(this.GetInterfaceHandle(@interface), pipeId, pBuffer + offset, (uint)bytesToRead, out transferred, ptr);
        }
        // transferred is accurate only when the read finished at once; otherwise the count reaches
        // result through _TransferCompleted.
        this.Transfer_Callback(success, "Reading the pipe failed.", ptr, result, (int)transferred);
    }

    public unsafe void WritePipe(int @interface, byte pipeId, byte[] buffer, int offset, int length)
    {
        uint written;
        bool success;
        fixed (byte* pBuffer = buffer)
        {
            success = WinUsbDevice.WinUsb_WritePipe(this.GetInterfaceHandle(@interface), pipeId, pBuffer + offset, (uint)length, out written, IntPtr.Zero);
        }
        // A write that ends short counts as a failure.
        if (!success || written != (uint)length)
        {
            throw DeviceException.FromLastError("Writing the pipe failed.");
        }
    }

    public unsafe void WritePipeOverlapped(int @interface, byte pipeId, byte[] buffer, int offset, int length, AsyncOperation result)
    {
        Overlapped overlapped = new Overlapped();
        overlapped.AsyncResult = result;
        NativeOverlapped* ptr = overlapped.Pack(new IOCompletionCallback(this._TransferCompleted), buffer);
        uint written;
        bool success;
        fixed (byte* pBuffer = buffer)
        {
            success = WinUsbDevice.WinUsb_WritePipe(this.GetInterfaceHandle(@interface), pipeId, pBuffer + offset, (uint)length, out written, ptr);
        }
        // Same pending and immediate-completion handling as ReadPipeOverlapped.
        this.Transfer_Callback(success, "Writing the pipe failed.", ptr, result, (int)written);
    }

    public void SetPipePolicyFlag(int @interface, byte pipeID, PipePolicyType PolicyType, bool Value)
    {
        // The flag goes to the driver as one byte, 1 or 0, with a value length of 1.
        byte Value2 = Value ? ((byte)1) : ((byte)0);
        if (!WinUsbDevice.WinUsb_SetPipePolicy(this.GetInterfaceHandle(@interface), pipeID, (uint)PolicyType, 1u, ref Value2))
        {
            throw DeviceException.FromLastError(StringTable.Lookup(1354059452));
        }
    }

    public void SetPipePolicyValue(int @interface, byte pipeID, PipePolicyType PolicyType, uint Value)
    {
        // Numeric policies are sent as a 4-byte unsigned value.
        if (!WinUsbDevice.WinUsb_SetPipePolicy(this.GetInterfaceHandle(@interface), pipeID, (uint)PolicyType, 4u, ref Value))
        {
            throw DeviceException.FromLastError(StringTable.Lookup(1354059452));
        }
    }

    public bool GetPipePolicyFlag(int @interface, byte pipeID, PipePolicyType PolicyType)
    {
        // num is in-out: it offers one byte and must come back as 1. Any other returned size
        // counts as failure even when the call succeeded.
        uint num = 1u;
        byte result;
        if (!WinUsbDevice.WinUsb_GetPipePolicy(this.GetInterfaceHandle(@interface), pipeID, (uint)PolicyType, ref num, out result) || num != 1u)
        {
            throw DeviceException.FromLastError(StringTable.Lookup(1354059412));
        }
        return result != 0;
    }

    public uint GetPipePolicyValue(int @interface, byte pipeID, PipePolicyType PolicyType)
    {
        uint num = 4u;
        uint result = 0;
        if (!WinUsbDevice.WinUsb_GetPipePolicy(this.GetInterfaceHandle(@interface), pipeID, (uint)PolicyType, ref num, out result) || num != 4u)
        {
            throw DeviceException.FromLastError(StringTable.Lookup(1354059412));
        }
        return result;
    }

    public byte GetDeviceSpeed()
    {
        // With no handle, 0 is returned without a native call.
        if (this.handle == IntPtr.Zero)
        {
            return 0;
        }
        uint num = 1u;
        byte speed;
        // Information type 1 asks WinUSB for the device speed as a single byte.
        if (!WinUsbDevice.WinUsb_QueryDeviceInformation(this.handle, 1u, ref num, out speed) || num != 1u)
        {
            throw DeviceException.FromLastError(StringTable.Lookup(1354059372));
        }
        return speed;
    }

    #endregion


    #region Device

    /// <summary>
    /// Packed with no padding, so the five fields fill exactly the 8 bytes of a USB setup packet: 1
    /// + 1 + 2 + 2 + 2.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct SetupPacket
	{

        public byte RequestType;
        public byte Request;
        public ushort Value;
        public ushort Index;
        public ushort Length;
	}
	#endregion

	#region Native methods

	/// <summary>
	/// Native calls come in pairs of overloads. The IntPtr overlapped form gets IntPtr.Zero for
	/// blocking transfers; the NativeOverlapped* form is used for packed overlapped ones.
	/// SetLastError = true keeps the Win32 error readable through Marshal.GetLastWin32Error after a
	/// failure.
	/// </summary>
	[DllImport("winusb.dll", EntryPoint = "WinUsb_ControlTransfer", SetLastError = true)]
	private static extern bool WinUsb_ControlTransfer(IntPtr interfaceHandle, SetupPacket setupPacket, byte[] buffer, uint bufferLength, ref uint lengthTransferred, IntPtr overlapped);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_ControlTransfer", SetLastError = true)]
	private static extern unsafe bool WinUsb_ControlTransfer(IntPtr interfaceHandle, SetupPacket setupPacket, byte[] buffer, uint bufferLength, ref uint lengthTransferred, NativeOverlapped* overlapped);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_Free", SetLastError = true)]
	private static extern bool WinUsb_Free(IntPtr interfaceHandle);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_Initialize", SetLastError = true)]
	private static extern bool WinUsb_Initialize(SafeFileHandle deviceHandle, ref IntPtr interfaceHandle);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_QueryDeviceInformation", SetLastError = true)]
	private static extern bool WinUsb_QueryDeviceInformation(IntPtr interfaceHandle, uint informationType, ref uint bufferLength, out byte buffer);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_QueryInterfaceSettings", SetLastError = true)]
	private static extern bool WinUsb_QueryInterfaceSettings(IntPtr interfaceHandle, byte alternateInterfaceNumber, out InterfaceDescriptor usbAltInterfaceDescriptor);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_QueryPipe", SetLastError = true)]
	private static extern bool WinUsb_QueryPipe(IntPtr interfaceHandle, byte alternateInterfaceNumber, byte pipeIndex, out DeviceRegisters pipeInformation);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_ReadPipe", SetLastError = true)]
	private static extern unsafe bool WinUsb_ReadPipe(IntPtr interfaceHandle, byte pipeId, byte* buffer, uint bufferLength, out uint lengthTransferred, IntPtr overlapped);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_ReadPipe", SetLastError = true)]
	private static extern unsafe bool WinUsb_ReadPipe(IntPtr interfaceHandle, byte pipeId, byte* buffer, uint bufferLength, out uint lengthTransferred, NativeOverlapped* overlapped);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_AbortPipe", SetLastError = true)]
	private static extern bool WinUsb_AbortPipe(IntPtr interfaceHandle, byte pipeId);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_SetPipePolicy", SetLastError = true)]
	private static extern bool WinUsb_SetPipePolicy(IntPtr interfaceHandle, byte pipeId, uint policyType, uint valueLength, ref byte value);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_GetPipePolicy", SetLastError = true)]
	private static extern bool WinUsb_GetPipePolicy(IntPtr interfaceHandle, byte pipeId, uint policyType, ref uint valueLength, out byte value);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_SetPipePolicy", SetLastError = true)]
	private static extern bool WinUsb_SetPipePolicy(IntPtr interfaceHandle, byte pipeId, uint policyType, uint valueLength, ref uint value);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_GetPipePolicy", SetLastError = true)]
	private static extern bool WinUsb_GetPipePolicy(IntPtr interfaceHandle, byte pipeId, uint policyType, ref uint valueLength, out uint value);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_WritePipe", SetLastError = true)]
	private static extern unsafe bool WinUsb_WritePipe(IntPtr interfaceHandle, byte pipeId, byte* buffer, uint bufferLength, out uint lengthTransferred, IntPtr overlapped);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_WritePipe", SetLastError = true)]
	private static extern unsafe bool WinUsb_WritePipe(IntPtr interfaceHandle, byte pipeId, byte* buffer, uint bufferLength, out uint lengthTransferred, NativeOverlapped* overlapped);

	[DllImport("Kernel32.dll", EntryPoint = "CancelIo", SetLastError = true)]
	private static extern bool CancelIo(IntPtr fileHandle);

	[DllImport("Kernel32.dll", EntryPoint = "CancelIoEx", SetLastError = true)]
	private static extern unsafe bool CancelIoEx(IntPtr fileHandle, NativeOverlapped* overlapped);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_FlushPipe", SetLastError = true)]
	private static extern bool WinUsb_FlushPipe(IntPtr interfaceHandle, byte pipeId);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_GetDescriptor", SetLastError = true)]
	private static extern bool WinUsb_GetDescriptor(IntPtr interfaceHandle, byte descriptorType, byte index, ushort languageId, byte[] buffer, uint bufferLength, out uint lengthTransferred);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_GetDescriptor", SetLastError = true)]
	private static extern bool WinUsb_GetDescriptor(IntPtr interfaceHandle, byte descriptorType, byte index, ushort languageId, out DeviceDescriptor deviceDescriptor, uint bufferLength, out uint lengthTransferred);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_GetDescriptor", SetLastError = true)]
	private static extern bool WinUsb_GetDescriptor(IntPtr interfaceHandle, byte descriptorType, byte index, ushort languageId, out ConfigurationDescriptor configurationDescriptor, uint bufferLength, out uint lengthTransferred);

	[DllImport("winusb.dll", EntryPoint = "WinUsb_GetAssociatedInterface", SetLastError = true)]
	private static extern bool WinUsb_GetAssociatedInterface(IntPtr interfaceHandle, byte associatedInterfaceIndex, out IntPtr associatedInterfaceHandle);

	#endregion

	private bool disposed;

	/// <summary>
	/// The device file handle from OpenDevice; null before opening and after disposal.
	/// </summary>
	private SafeFileHandle safeHandle;

	/// <summary>
	/// Associated interface handles, addressed as interface index 1 and up; null before
	/// InitializeDevice stores them and after FreeDevice.
	/// </summary>
	private IntPtr[] interfaceHandles;

    /// <summary>
    /// Default WinUSB interface handle; IntPtr.Zero means the device is not open.
    /// </summary>
    private IntPtr handle = IntPtr.Zero;
}
