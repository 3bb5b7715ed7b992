/*
 * Collects incoming byte segments into a pooled memory stream and decodes little-endian numbers,
 * strings, times and GUIDs from it. WriteSegment runs a Header, Payload, Complete state machine
 * and records in _length how many bytes are held. Every read checks that bound through HasBytes.
 * When too few bytes remain, the fixed-size Try methods return false with a default value, while
 * the Read methods throw. Fixed-size values pass through a pooled scratch buffer filled by
 * FillBuffer. Reset swaps in a fresh stream, and Dispose releases the stream and returns the
 * buffer to the pool.
 */
#pragma warning disable
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class BinaryStreamReader : IDisposable
{
	/// <summary>
	/// The scratch buffer is requested at 16 bytes, the size of the widest fixed-size read (a
	/// Guid).
	/// </summary>
	internal BinaryStreamReader()
	{
		this._length = ((int)0);
		this._startPosition = ((int)0);
		this._buffer = ArrayPool<byte>.Instance().Rent(16);
		this._stream = MemoryStreamFactory.GetInstance().GetStream();
	}

	internal StreamState GetState()
	{
		return this._state;
	}

	private void SetState(StreamState v)
	{
		this._state = v;
	}

	/// <summary>
	/// Counts bytes from the read position up to _length, which is the number of bytes written so
	/// far, not the stream's capacity.
	/// </summary>
	internal int GetAvailableBytes()
	{
		return this._length - (int)this._stream.Position;
	}

	internal MemoryStream GetStream()
	{
		return this._stream;
	}

	/// <summary>
	/// Copies bytes from the segment, starting at off, into the stream at offset _length and
	/// returns how many it took, so a caller can pass the rest on the next call. In Payload the
	/// count is capped at what is still missing. For example, with expected 10, _length 6, Count 8
	/// and off 2, min(4, 6) = 4 bytes are taken; _length then reaches 10, the position returns to
	/// _startPosition and the state becomes Complete.
	/// </summary>
	internal int WriteSegment(ArraySegment<byte> v, int off)
	{
		int num = (int)0;
		StreamState state = this.GetState();
		switch (state)
		{
			case StreamState.Header:
			{
				num = Math.Min(0 - this._length, (int)v.Count - off);
				this._stream.Position = (long)this._length;
				this._stream.Write(v.Array, off, num);
				this._length += num;
				// When _length is zero after the write, the expected length is taken from the
				// segment's Count and the state moves to Payload. A negative expected length
				// returns 0 and leaves the state at Header.
				bool flag5 = this._length == (int)0;
				if (flag5)
				{
					this._stream.Position = (long)this._startPosition;
					this._expectedLength = v.Count;
					bool flag6 = this._expectedLength < (int)0;
					if (flag6)
					{
						return 0;
					}
					this._startPosition = (int)0;
					this.SetState(StreamState.Payload);
				}
				break;
			}
			case StreamState.Payload:
			{
				num = Math.Min(this._expectedLength - this._length, (int)v.Count - off);
				this._stream.Position = (long)this._length;
				this._stream.Write(v.Array, off, num);
				this._length += num;
				bool flag7 = this._length == this._expectedLength;
				if (flag7)
				{
					this._stream.Position = (long)this._startPosition;
					this.SetState(StreamState.Complete);
				}
				break;
			}
		}
		// In any other state, such as Complete, nothing is written and 0 is returned.
		return num;
	}

	/// <summary>
	/// Reads v bytes, but decodes with Encoding.Default only up to the first zero byte, and at most
	/// v - 1 bytes. With v = 5 and no zero byte, the first 4 bytes are decoded, yet the stream
	/// still moves by 5.
	/// </summary>
	private string ReadNullTerminatedString(int v)
	{
		int num = (int)0;
		int num2 = (int)0;
		byte[] array2 = ArrayPool<byte>.Instance().Rent(v);
		string result;
		try
		{
			this._stream.Read(array2, (int)0, v);
			while (array2[num2] != 0 && num < v - (int)1)
			{
				num++;
				num2++;
			}
			result = Encoding.Default.GetString(array2, (int)0, num);
		}
		finally
		{
			ArrayPool<byte>.Instance().Return(array2, false);
		}
		return result;
	}

	/// <summary>
	/// Advances by v only when that many bytes are held; otherwise it returns false and the
	/// position stays put. A negative v throws.
	/// </summary>
	internal bool SkipBytes(int v)
	{
		ValidateCount(v);
		bool flag = this.HasBytes(v);
		if (flag)
		{
			this._stream.Position += (long)v;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Moves to _startPosition + MS. A negative offset or a target behind the current position
	/// throws, so seeking only goes forward. A target past _length returns false without moving.
	/// </summary>
	internal bool Seek(int MS)
	{
		bool flag = MS < (int)0;
		if (flag)
		{
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050241), MS, StringTable.Lookup(1354052016));
		}
		int num = this._startPosition + MS;
		bool flag2 = (long)num < this._stream.Position;
		if (flag2)
		{
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050228), MS, StringTable.Lookup(1354051949));
		}
		bool flag3 = this._length - num >= (int)0;
		bool result2;
		if (flag3)
		{
			this._stream.Position = (long)num;
			result2 = true;
		}
		else
		{
			result2 = false;
		}
		return result2;
	}

	/// <summary>
	/// On success the array holds exactly count bytes; on failure an empty array is handed back,
	/// not null.
	/// </summary>
	internal bool TryReadBytes(int count, out byte[] v)
	{
		ValidateCount(count);
		bool flag = this.HasBytes(count);
		bool result;
		if (flag)
		{
			v = new byte[count];
			this._stream.Read(v, (int)0, count);
			result = true;
		}
		else
		{
			v = new byte[(int)0];
			result = false;
		}
		return result;
	}

	internal bool TryReadByte(out byte v)
	{
		bool flag = this.HasBytes((int)1);
		bool result;
		if (flag)
		{
			this.FillBuffer((int)1);
			v = this._buffer[(int)0];
			result = true;
		}
		else
		{
			v = (byte)0;
			result = false;
		}
		return result;
	}

	internal bool TryReadBool(out bool v)
	{
		bool flag = this.HasBytes((int)1);
		bool result;
		if (flag)
		{
			this.FillBuffer((int)1);
			v = (this._buffer[(int)0] != 0);
			result = true;
		}
		else
		{
			v = false;
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Bytes are assembled low byte first: 01 02 gives 0x0201 = 513.
	/// </summary>
	internal bool TryReadUInt16(out ushort v)
	{
		bool flag = this.HasBytes((int)2);
		bool result;
		if (flag)
		{
			this.FillBuffer((int)2);
			v = (ushort)((int)this._buffer[(int)0] | (int)this._buffer[(int)1] << (int)8);
			result = true;
		}
		else
		{
			v = (ushort)0;
			result = false;
		}
		return result;
	}

	/// <summary>
	/// The cast to short keeps the sign carried by the high byte: FF FF gives -1.
	/// </summary>
	internal bool TryReadInt16(out short v)
	{
		bool flag = this.HasBytes((int)2);
		bool result;
		if (flag)
		{
			this.FillBuffer((int)2);
			v = (short)((int)this._buffer[(int)0] | (int)this._buffer[(int)1] << (int)8);
			result = true;
		}
		else
		{
			v = (short)0;
			result = false;
		}
		return result;
	}

	internal bool TryReadUInt32(out uint v)
	{
		bool flag = this.HasBytes((int)4);
		bool result;
		if (flag)
		{
			this.FillBuffer((int)4);
			v = ((uint)this._buffer[(int)0] | (uint)((uint)this._buffer[(int)1] << (int)8) | (uint)((uint)this._buffer[(int)2] << (int)16) | (uint)((uint)this._buffer[(int)3] << (int)24));
			result = true;
		}
		else
		{
			v = 0U;
			result = false;
		}
		return result;
	}

	internal bool TryReadInt32(out int v)
	{
		bool flag = this.HasBytes((int)4);
		bool result;
		if (flag)
		{
			this.FillBuffer((int)4);
			v = ((int)this._buffer[(int)0] | (int)this._buffer[(int)1] << (int)8 | (int)this._buffer[(int)2] << (int)16 | (int)this._buffer[(int)3] << (int)24);
			result = true;
		}
		else
		{
			v = (int)0;
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Two little-endian 32-bit halves are combined, with the second half as the high word.
	/// </summary>
	internal bool TryReadInt64(out long v)
	{
		bool flag = this.HasBytes((int)8);
		bool result;
		if (flag)
		{
			this.FillBuffer((int)8);
			uint num = (uint)((uint)this._buffer[(int)0] | (uint)((uint)this._buffer[(int)1] << (int)8) | (uint)((uint)this._buffer[(int)2] << (int)16) | (uint)((uint)this._buffer[(int)3] << (int)24));
			uint num2 = (uint)((uint)this._buffer[(int)4] | (uint)((uint)this._buffer[(int)5] << (int)8) | (uint)((uint)this._buffer[(int)6] << (int)16) | (uint)((uint)this._buffer[(int)7] << (int)24));
			v = ((long)((ulong)num2 << (int)32) | (long)((ulong)num));
			result = true;
		}
		else
		{
			v = (long)0;
			result = false;
		}
		return result;
	}

	internal bool TryReadUInt64(out ulong v)
	{
		bool flag = this.HasBytes((int)8);
		bool result;
		if (flag)
		{
			this.FillBuffer((int)8);
			uint num = (uint)((uint)this._buffer[(int)0] | (uint)((uint)this._buffer[(int)1] << (int)8) | (uint)((uint)this._buffer[(int)2] << (int)16) | (uint)((uint)this._buffer[(int)3] << (int)24));
			uint num2 = (uint)((uint)this._buffer[(int)4] | (uint)((uint)this._buffer[(int)5] << (int)8) | (uint)((uint)this._buffer[(int)6] << (int)16) | (uint)((uint)this._buffer[(int)7] << (int)24));
			v = ((ulong)num2 << (int)32 | (ulong)num);
			result = true;
		}
		else
		{
			v = 0UL;
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Reads a 16-bit length prefix and then that many bytes. If the prefix is negative or longer
	/// than the bytes left, it returns false with an empty string, but the two prefix bytes stay
	/// consumed.
	/// </summary>
	internal bool TryReadPrefixedString(out string v)
	{
		short num;
		bool flag = !this.TryReadInt16(out num);
		bool result;
		if (flag)
		{
			v = string.Empty;
			result = false;
		}
		else
		{
			bool flag2 = num < (short)0 || !this.HasBytes((int)num);
			if (flag2)
			{
				v = string.Empty;
				result = false;
			}
			else
			{
				v = this.ReadRawString((int)num);
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Requires v &gt; 0 and throws otherwise. The stream moves by v bytes even when the string
	/// ends at an earlier zero byte.
	/// </summary>
	internal bool TryReadString(int v, out string text)
	{
		bool flag = v <= (int)0;
		if (flag)
		{
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050223), v, StringTable.Lookup(1354051873));
		}
		bool flag2 = this.HasBytes(v);
		bool result;
		if (flag2)
		{
			text = this.ReadNullTerminatedString(v);
			result = true;
		}
		else
		{
			text = string.Empty;
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Throwing counterpart of SkipBytes: a count past _length throws and leaves the position
	/// unchanged.
	/// </summary>
	internal void Skip(int v)
	{
		ValidateCount(v);
		bool flag = !this.HasBytes(v);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		this._stream.Position += (long)v;
	}

	internal byte[] ReadBytes(int v)
	{
		ValidateCount(v);
		bool flag = !this.HasBytes(v);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		byte[] array = new byte[v];
		this._stream.Read(array, (int)0, v);
		return array;
	}

	internal byte ReadByte()
	{
		bool flag = !this.HasBytes((int)1);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		this.FillBuffer((int)1);
		return this._buffer[(int)0];
	}

	internal sbyte ReadSByte()
	{
		bool flag = !this.HasBytes((int)1);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		this.FillBuffer((int)1);
		return (sbyte)this._buffer[(int)0];
	}

	internal bool ReadBool()
	{
		bool flag = !this.HasBytes((int)1);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		this.FillBuffer((int)1);
		return this._buffer[(int)0] != 0;
	}

	internal short ReadInt16()
	{
		bool flag = !this.HasBytes((int)2);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		this.FillBuffer((int)2);
		return (short)((int)this._buffer[(int)0] | (int)this._buffer[(int)1] << (int)8);
	}

	internal ushort ReadUInt16()
	{
		bool flag = !this.HasBytes((int)2);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		this.FillBuffer((int)2);
		return (ushort)((int)this._buffer[(int)0] | (int)this._buffer[(int)1] << (int)8);
	}

	internal int ReadInt32()
	{
		bool flag = !this.HasBytes((int)4);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		this.FillBuffer((int)4);
		return (int)this._buffer[(int)0] | (int)this._buffer[(int)1] << (int)8 | (int)this._buffer[(int)2] << (int)16 | (int)this._buffer[(int)3] << (int)24;
	}

	/// <summary>
	/// Reinterprets the four buffered bytes as a float in the machine's native byte order, unlike
	/// the integer reads, which assemble their bytes low byte first.
	/// </summary>
	internal unsafe float ReadSingle()
	{
		bool flag = !this.HasBytes((int)4);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		this.FillBuffer((int)4);
		float result;
		fixed (byte* ptr = this._buffer)
		{
			result = *(float*)ptr;
		}
		return result;
	}

	internal uint ReadUInt32()
	{
		bool flag = !this.HasBytes((int)4);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		this.FillBuffer((int)4);
		return (uint)((int)this._buffer[(int)0] | (int)this._buffer[(int)1] << (int)8 | (int)this._buffer[(int)2] << (int)16 | (int)this._buffer[(int)3] << (int)24);
	}

	/// <summary>
	/// Reads a signed little-endian 32-bit millisecond count: E8 03 00 00 gives 1000 ms.
	/// </summary>
	internal TimeSpan ReadTimeSpan()
	{
		bool flag = !this.HasBytes((int)4);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		this.FillBuffer((int)4);
		return TimeSpan.FromMilliseconds((double)((int)((int)this._buffer[(int)0] | (int)this._buffer[(int)1] << (int)8 | (int)this._buffer[(int)2] << (int)16 | (int)this._buffer[(int)3] << (int)24)));
	}

	/// <summary>
	/// Reads a flag byte followed by a little-endian 32-bit millisecond offset. A nonzero flag
	/// subtracts the offset from v and a zero flag adds it, so flag 1 with offset 500 turns 2000 ms
	/// into 1500 ms.
	/// </summary>
	internal TimeSpan AdjustTimeSpan(TimeSpan v)
	{
		bool flag = !this.HasBytes((int)5);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		this.FillBuffer((int)5);
		bool flag2 = this._buffer[(int)0] > (byte)0;
		int num = (int)(this._buffer[(int)1] | this._buffer[(int)2] << (int)8 | this._buffer[(int)3] << (int)16 | this._buffer[(int)4] << (int)24);
		bool flag3 = flag2;
		if (flag3)
		{
			TimeSpan time = TimeSpan.FromMilliseconds(v.TotalMilliseconds - (double)num);
			return time;
		}
		TimeSpan time2 = TimeSpan.FromMilliseconds(v.TotalMilliseconds + (double)num);
		return time2;
	}

	internal long ReadInt64()
	{
		bool flag = !this.HasBytes((int)8);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		this.FillBuffer((int)8);
		uint num = (uint)((uint)this._buffer[(int)0] | (uint)((uint)this._buffer[(int)1] << (int)8) | (uint)((uint)this._buffer[(int)2] << (int)16) | (uint)((uint)this._buffer[(int)3] << (int)24));
		uint num2 = (uint)((uint)this._buffer[(int)4] | (uint)((uint)this._buffer[(int)5] << (int)8) | (uint)((uint)this._buffer[(int)6] << (int)16) | (uint)((uint)this._buffer[(int)7] << (int)24));
		return (long)((ulong)num2 << (int)32 | (ulong)num);
	}

	internal ulong ReadUInt64()
	{
		bool flag = !this.HasBytes((int)8);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		this.FillBuffer((int)8);
		uint num = (uint)((uint)this._buffer[(int)0] | (uint)((uint)this._buffer[(int)1] << (int)8) | (uint)((uint)this._buffer[(int)2] << (int)16) | (uint)((uint)this._buffer[(int)3] << (int)24));
		uint num2 = (uint)((uint)this._buffer[(int)4] | (uint)((uint)this._buffer[(int)5] << (int)8) | (uint)((uint)this._buffer[(int)6] << (int)16) | (uint)((uint)this._buffer[(int)7] << (int)24));
		return (ulong)num2 << (int)32 | (ulong)num;
	}

	/// <summary>
	/// The 64-bit value is taken as a Windows file time and converted to local time by
	/// DateTime.FromFileTime.
	/// </summary>
	internal DateTime ReadDateTime()
	{
		bool flag = !this.HasBytes((int)8);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		this.FillBuffer((int)8);
		uint num = (uint)((uint)this._buffer[(int)0] | (uint)((uint)this._buffer[(int)1] << (int)8) | (uint)((uint)this._buffer[(int)2] << (int)16) | (uint)((uint)this._buffer[(int)3] << (int)24));
		uint num2 = (uint)((uint)this._buffer[(int)4] | (uint)((uint)this._buffer[(int)5] << (int)8) | (uint)((uint)this._buffer[(int)6] << (int)16) | (uint)((uint)this._buffer[(int)7] << (int)24));
		return DateTime.FromFileTime((long)((ulong)num2 << (int)32 | (ulong)num));
	}

	internal Guid ReadGuid()
	{
		bool flag = !this.HasBytes((int)16);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		this.FillBuffer((int)16);
		return new Guid(this._buffer);
	}

	/// <summary>
	/// The length prefix is consumed before the length check runs.
	/// </summary>
	internal string ReadPrefixedString()
	{
		short num = this.ReadInt16();
		bool flag = !this.HasBytes((int)num);
		if (flag)
		{
			throw LocalizedException.Create();
		}
		return this.ReadRawString((int)num);
	}

	internal string ReadString(int v)
	{
		bool flag = v <= (int)0;
		if (flag)
		{
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050210), v, StringTable.Lookup(1354051873));
		}
		bool flag2 = !this.HasBytes(v);
		if (flag2)
		{
			throw LocalizedException.Create();
		}
		return this.ReadNullTerminatedString(v);
	}

	/// <summary>
	/// Decodes exactly v bytes with Encoding.Default, zero bytes included; callers check the bound
	/// first.
	/// </summary>
	internal string ReadRawString(int v)
	{
		string result = (string)null;
		byte[] array = ArrayPool<byte>.Instance().Rent(v);
		try
		{
			this._stream.Read(array, (int)0, v);
			string text = Encoding.Default.GetString(array, (int)0, v);
			result = text;
		}
		finally
		{
			ArrayPool<byte>.Instance().Return(array, false);
		}
		return result;
	}

	/// <summary>
	/// Starts over with an empty stream, length 0 and the Header state, ready for a new round of
	/// WriteSegment calls.
	/// </summary>
	internal void Reset()
	{
		this._stream.Dispose();
		this._stream = MemoryStreamFactory.GetInstance().GetStream();
		this._length = (int)0;
		this._startPosition = (int)0;
		this.SetState(StreamState.Header);
	}

	/// <summary>
	/// Returns the bytes from the position up to _length and leaves the position at _length.
	/// </summary>
	internal byte[] ReadRemaining()
	{
		byte[] array = new byte[this.GetAvailableBytes()];
		this._stream.Read(array, (int)0, this.GetAvailableBytes());
		return array;
	}

	/// <summary>
	/// True when v more bytes lie between the position and _length. At position 6 with _length 10,
	/// v = 4 passes and v = 5 fails.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private bool HasBytes(int v)
	{
		return this._stream.Position + (long)v <= (long)this._length;
	}

	private static void ValidateCount(int v)
	{
		bool flag = v < (int)0;
		if (flag)
		{
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050197), v, StringTable.Lookup(1354055373));
		}
	}

	/// <summary>
	/// Copies v bytes from the stream into the start of the scratch buffer and rejects counts
	/// outside 0 to its length. A single byte is read with ReadByte; larger counts loop over Read
	/// until all v arrive. An early end of stream throws EndOfStreamException.
	/// </summary>
	private void FillBuffer(int v)
	{
		bool flag = this._buffer != null;
		if (flag)
		{
			bool flag2 = v < (int)0 || v > this._buffer.Length;
			if (flag2)
			{
				throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050184));
			}
		}
		int num = (int)0;
		bool flag3 = this._stream == null;
		if (flag3)
		{
			throw new NullReferenceException(StringTable.Lookup(1354055298));
		}
		bool flag4 = v == (int)1;
		if (flag4)
		{
			int num2 = this._stream.ReadByte();
			bool flag5 = num2 == (int)-1;
			if (flag5)
			{
				throw new EndOfStreamException();
			}
			this._buffer[(int)0] = (byte)num2;
		}
		else
		{
			do
			{
				int num3 = this._stream.Read(this._buffer, num, v - num);
				bool flag6 = num3 == (int)0;
				if (flag6)
				{
					throw new EndOfStreamException();
				}
				num += num3;
			}
			while (num < v);
		}
	}

	public void Dispose()
	{
		this.Dispose(true);
	}

	/// <summary>
	/// The _disposed flag makes repeat calls do nothing; the first call disposes the stream,
	/// returns the buffer to the pool and nulls both fields.
	/// </summary>
	private void Dispose(bool disposing)
	{
		bool flag = !this._disposed && disposing;
		if (flag)
		{
			this._stream.Dispose();
			this._stream = null;
			ArrayPool<byte>.Instance().Return(this._buffer, false);
			this._buffer = null;
			this._disposed = true;
		}
	}

	private MemoryStream _stream;

	private byte[] _buffer;

	/// <summary>
	/// Set in the header step; WriteSegment stops filling once _length reaches it.
	/// </summary>
	private int _expectedLength;

	/// <summary>
	/// Base offset for Seek and the position restored when a state finishes.
	/// </summary>
	private int _startPosition;

	/// <summary>
	/// Bytes written into the stream so far; it bounds every read.
	/// </summary>
	private int _length;

	private StreamState _state;

	private bool _disposed;
}
