/*
 * Holds small runtime helpers. BufferedReader feeds input to a SubscriptionScope engine one block
 * at a time through its own buffer, and it owns that engine. FallbackDeriveBytes derives bytes
 * with Rfc2898DeriveBytes until that throws once in the process, then uses IteratedDeriveBytes in
 * every instance. WindowsVersionCheck computes its operating-system flags once in its static
 * constructor, and Counter wraps a long with Interlocked updates.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;

internal sealed partial class BufferedReader : ICipher, IDisposable
{
	private SubscriptionScope scope;

	private byte[] buffer;

	private readonly int inputBlockSize;

	private readonly int outputBlockSize;

	public BufferedReader(SubscriptionScope source)
	{
		if (source == null)
		{
			throw new ArgumentNullException();
		}
		if (source.IsUnsupported())
		{
			throw new NotSupportedException();
		}
		scope = source;
		// The buffer must hold at least one input block, since Encrypt copies up to KeySize bytes
		// into it.
		buffer = new byte[source.GetBufferSize()];
		inputBlockSize = ComputeInputBlockSize();
		outputBlockSize = ComputeOutputBlockSize();
	}

	private int ComputeInputBlockSize()
	{
		return scope.KeySize();
	}

	private int ComputeOutputBlockSize()
	{
		return scope.IvSize();
	}

	/// <summary>
	/// The bytes of one input block.
	/// </summary>
	public int GetBlockSize()
	{
		return inputBlockSize;
	}

	public int KeySize()
	{
		return inputBlockSize;
	}

	public int IvSize()
	{
		return outputBlockSize;
	}

	/// <summary>
	/// Runs the input through the engine one input block at a time (the last may be shorter) and
	/// returns the count of bytes written, an output block for each.
	/// </summary>
	public int Encrypt(byte[] input, int inputOffset, int length, byte[] output, int outputOffset)
	{
		int written = 0;
		// Example: a length of 10 with 4-byte input blocks gives chunks of 4, 4 and 2; output must
		// have room for whatever the engine writes for each chunk.
		for (int done = 0; done < length; done += inputBlockSize)
		{
			int count = Math.Min(inputBlockSize, length - done);
			Buffer.BlockCopy(input, inputOffset + done, buffer, 0, count);
			written += scope.Encrypt(buffer, 0, count, output, outputOffset + written);
		}
		return written;
	}

	public void Dispose()
	{
		// Calls after the first do nothing.
		if (scope != null)
		{
			scope.Dispose();
			scope = null;
		}
	}
}

internal sealed class FallbackDeriveBytes : System.Security.Cryptography.DeriveBytes
{
	/// <summary>
	/// Shared by all instances and never cleared, so one failure moves every later construction and
	/// call to the fallback.
	/// </summary>
	private static bool rfcUnavailable;

	private DeriveBytes inner;

	private readonly byte[] password;

	private readonly byte[] salt;

	private readonly int iterations;

	/// <summary>
	/// Bytes this instance has already served through the fallback path.
	/// </summary>
	private int fallbackTaken;

	public FallbackDeriveBytes(byte[] password, byte[] salt, int iterations)
	{
		this.password = password;
		this.salt = salt;
		this.iterations = iterations;
		if (!Volatile.Read(ref rfcUnavailable))
		{
			try
			{
				inner = new Rfc2898DeriveBytes(password, salt, iterations);
			}
			catch
			{
				Volatile.Write(ref rfcUnavailable, value: true);
			}
		}
		if (inner == null)
		{
			inner = new IteratedDeriveBytes(password, salt, iterations);
		}
	}

	public override byte[] GetBytes(int cb)
	{
		byte[] array = null;
		if (!Volatile.Read(ref rfcUnavailable))
		{
			try
			{
				array = inner.GetBytes(cb);
			}
			catch
			{
				Volatile.Write(ref rfcUnavailable, value: true);
			}
		}
		if (array == null)
		{
			inner = new IteratedDeriveBytes(password, salt, iterations);
			// IteratedDeriveBytes derives from its first byte on every call, so the bytes the
			// fallback already handed out are derived again and skipped.
			byte[] all = inner.GetBytes(fallbackTaken + cb);
			array = new byte[cb];
			Buffer.BlockCopy(all, fallbackTaken, array, 0, cb);
			// Example: after 16 fallback bytes, a request for 8 derives 24 and returns bytes 16 to
			// 23.
			fallbackTaken += cb;
		}
		return array;
	}

	/// <summary>
	/// Always throws; the derived stream can't be rewound.
	/// </summary>
	public override void Reset()
	{
		throw new NotSupportedException();
	}
}

internal static class WindowsVersionCheck
{
	private static readonly bool isVistaOrLater;

	private static readonly bool hasSessionIsolation;

	static WindowsVersionCheck()
	{
		OperatingSystem oSVersion = Environment.OSVersion;
		isVistaOrLater = oSVersion.Platform == PlatformID.Win32NT && oSVersion.Version >= new Version(6, 0);
		// Session isolation is only checked from version 6.0 on; below that version, and if the
		// check throws, it stays false.
		if (IsWindowsVistaOrLater())
		{
			try
			{
				bool flag = DetectSessionIsolation(oSVersion);
				hasSessionIsolation = flag;
			}
			catch
			{
				hasSessionIsolation = false;
			}
		}
	}

	public static bool IsWindowsVistaOrLater()
	{
		return isVistaOrLater;
	}

	public static bool HasSessionIsolation()
	{
		return hasSessionIsolation;
	}

	/// <summary>
	/// NoInlining keeps the Process call in its own method, so a failure while it is compiled or
	/// run surfaces inside the caller's try.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool DetectSessionIsolation(OperatingSystem os)
	{
		// Before version 6.2.9200, only a process outside session 0 counts as isolated; otherwise
		// the result is true.
		if (os.Platform == PlatformID.Win32NT && os.Version < new Version(6, 2, 9200))
		{
			if (Process.GetCurrentProcess().SessionId == 0)
			{
				return false;
			}
			return true;
		}
		return true;
	}
}

internal sealed class Counter
{
	private long value;

	public Counter(long value)
	{
		this.value = value;
	}

	public long Read()
	{
		return value;
	}

	public long Increment()
	{
		return Interlocked.Increment(ref value);
	}

	public long Decrement()
	{
		return Interlocked.Decrement(ref value);
	}

	public long Exchange(long newValue)
	{
		return Interlocked.Exchange(ref value, newValue);
	}

	public long CompareExchange(long comparand, long newValue)
	{
		// Writes newValue only when the current value equals comparand, and returns the value
		// found; the argument order differs from Interlocked.CompareExchange.
		return Interlocked.CompareExchange(ref value, newValue, comparand);
	}

	public static implicit operator Counter(long initial)
	{
		// Unlike the constructor, the implicit conversion accepts only positive values.
		if (initial <= 0)
		{
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1353989201));
		}
		return new Counter(initial);
	}

	public static explicit operator long(Counter counter)
	{
		if (counter == null)
		{
			throw new ArgumentNullException(StringTable.Lookup(1353989188));
		}
		return counter.value;
	}

	public long GetValue()
	{
		return value;
	}

	public static long ReadFrom(Counter counter)
	{
		if (counter == null)
		{
			throw new ArgumentNullException(StringTable.Lookup(1353989183));
		}
		return counter.value;
	}
}
