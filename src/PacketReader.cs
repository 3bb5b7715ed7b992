/*
 * Collects one length-prefixed packet from incoming byte segments into a pooled MemoryStream, then
 * decodes little-endian values from its body. FeedSegment is a small state machine: in
 * ReadPacketLength it gathers four bytes and reads them as the body length, in ReadBody it gathers
 * that many more, and once complete it rewinds to the body start and moves to ReadTypeLength,
 * where feeding takes nothing. bytesDecoded marks where fed data ends; the Read methods throw
 * ProtocolException2 and the Try methods return false rather than pass it. TryRead, TryReadOrElse
 * and ReadOr restore the position when a decoder throws ProtocolException2, and Reset starts a new
 * packet.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;

public sealed class PacketReader : IDisposable
{
	/// <summary>
	/// Holds the four prefix bytes followed by the body; every position used below is absolute
	/// within this stream.
	/// </summary>
	MemoryStream ms;

	/// <summary>
	/// Scratch space for fixed-size reads, rented at 16 bytes, the largest such read (Uuid, Guid).
	/// </summary>
	byte[] _buffer;

	/// <summary>
	/// Body length from the prefix, not counting the four prefix bytes.
	/// </summary>
	int _packetLength;
	/// <summary>
	/// Zero while the prefix is gathered and 4 afterwards; TrySeek offsets are measured from here.
	/// </summary>
	int _positionAtStartOfMessageBody;
	/// <summary>
	/// Count of bytes written into the stream so far, and so the end of readable data.
	/// </summary>
	int bytesDecoded;

	ReadState _mode;

	bool _isDisposed = false;

	public PacketReader()
	{
		bytesDecoded = 0;
		_positionAtStartOfMessageBody = 0;
		_buffer = ArrayPool<byte>.Instance().Rent(16);
		ms = MemoryStreamFactory.GetInstance().GetStream();
	}

	/// <summary>
	/// Bytes between the read position and the end of fed data.
	/// </summary>
	public int GetRemaining() => bytesDecoded - (int)ms.Position;

	public ReadState GetState() => _mode;

	private void SetMode(ReadState mode) => _mode = mode;

	internal MemoryStream GetStream() => ms;

	/// <summary>
	/// length is the start index into buffer.Array and buffer.Count - length bytes are offered; the
	/// return value is how many were taken, fewer when the prefix or body completes mid-segment.
	/// </summary>
	public int FeedSegment(ArraySegment<byte> buffer, int length)
	{
		int bytesAdded = 0;

		switch (GetState())
		{
			case ReadState.ReadPacketLength:
				// Takes only what is still missing of the prefix: with 2 bytes already held and 10
				// offered, it takes 2.
				bytesAdded = Math.Min(4 - bytesDecoded, buffer.Count - length);
				// Writing at bytesDecoded appends after earlier pieces even if reads have moved
				// the position.
				ms.Position = bytesDecoded;

				ms.Write(buffer.Array, length, bytesAdded);

				bytesDecoded += bytesAdded;

				if (bytesDecoded == 4)
				{
					ms.Position = _positionAtStartOfMessageBody;

					// ReadInt32 passes CanRead here because the position is 0 and bytesDecoded is
					// 4.
					_packetLength = ReadInt32();
					// A negative length leaves the state at ReadPacketLength with all four prefix
					// bytes counted, so each later call re-reads the same prefix and returns 0
					// until Reset.
					if (_packetLength < 0)
						return 0;

					_positionAtStartOfMessageBody = 4;

					SetMode(ReadState.ReadBody);
				}

				break;

			case ReadState.ReadBody:
				// Missing body bytes are the declared length minus those held: length 10 with 6
				// held allows 4 more.
				bytesAdded = Math.Min(_packetLength - (bytesDecoded - 4), buffer.Count - length);
				ms.Position = bytesDecoded;
				ms.Write(buffer.Array, length, bytesAdded);

				bytesDecoded += bytesAdded;

				// A zero-length body completes on the first ReadBody call, with nothing taken.
				if (bytesDecoded == _packetLength + 4)
				{
					ms.Position = _positionAtStartOfMessageBody;

					SetMode(ReadState.ReadTypeLength);
				}

				break;

			default:
				break;
		}

		return bytesAdded;
	}

	/// <summary>
	/// Consumes all length bytes but keeps text only up to the first zero byte, and never the last
	/// byte: five bytes with no zero give four characters. Encoding.Default differs between
	/// runtimes and systems.
	/// </summary>
	private string ReadStringOfLength(int length)
	{
		int count = 0;
		int i = 0;
		byte[] b = ArrayPool<byte>.Instance().Rent(length);

		try
		{
			ms.Read(b, 0, length);

			while ((b[i] != 0) && (count < length - 1))
			{
				++count;
				++i;
			}

			return Encoding.Default.GetString(b, 0, count);
		}

		finally
		{
			// Runs whether the read or the decoding throws, so the rented array always goes back.
			ArrayPool<byte>.Instance().Return(b, false);
		}
	}

	/// <summary>
	/// Unlike ReadStringOfLength, zero bytes are decoded as part of the text.
	/// </summary>
	private string ReadStringOfLengthEx(int length)
	{
		byte[] buffer = ArrayPool<byte>.Instance().Rent(length);
		try
		{
			ms.Read(buffer, 0, length);
			string str = Encoding.Default.GetString(buffer, 0, length);
			return str;
		}
		finally
		{
			ArrayPool<byte>.Instance().Return(buffer, false);
		}
	}

	/// <summary>
	/// A negative length throws; too few fed bytes returns false without moving.
	/// </summary>
	public bool TrySkip(int length)
	{
		VerifyLength(length);

		if (CanRead(length))
		{
			ms.Position += length;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Moves to an offset from the body start, not from the current position, and only forward:
	/// with the body at 4 and length 6 the target is 10, which throws if the position is already
	/// past it and returns false if fewer than 10 bytes are fed.
	/// </summary>
	public bool TrySeek(int length)
	{
		if (length < 0)
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1354052029), length, StringTable.Lookup(1354052016));

		int transmitPosition = _positionAtStartOfMessageBody + length;

		if (ms.Position > transmitPosition)
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1354051962), length, StringTable.Lookup(1354051949));

		if (bytesDecoded - transmitPosition >= 0)
		{
			ms.Position = transmitPosition;
			return true;
		}

		return false;
	}

	public bool TryReadBytes(int length, out byte[] bytes)
	{
		VerifyLength(length);

		if (CanRead(length))
		{
			bytes = new byte[length];
			ms.Read(bytes, 0, length);
			return true;
		}

		// On failure the out value is an empty array, not null.
		bytes = new byte[0];
		return false;
	}

	public bool TryReadByte(out byte value)
	{
		if (CanRead(1))
		{
			FillBuffer(1);

			value = _buffer[0];
			return true;
		}

		value = 0;
		return false;
	}

	public bool TryReadBool(out bool value)
	{
		if (CanRead(1))
		{
			FillBuffer(1);

			value = _buffer[0] != 0;
			return true;
		}

		value = false;
		return false;
	}

	public bool TryReadUInt16(out ushort value)
	{
		if (CanRead(2))
		{
			FillBuffer(2);

			// Little-endian, low byte first: bytes 0x34 0x12 give 0x1234.
			value = (ushort)(_buffer[0] | (_buffer[1] << 8));
			return true;
		}

		value = 0;
		return false;
	}

	public bool TryReadInt16(out short value)
	{
		if (CanRead(2))
		{
			FillBuffer(2);

			// The unchecked cast lets bytes 0xFF 0xFF become -1 instead of overflowing.
			value = unchecked((short)(_buffer[0] | (_buffer[1] << 8)));
			return true;
		}

		value = 0;
		return false;
	}

	public bool TryReadUInt32(out uint value)
	{
		if (CanRead(4))
		{
			FillBuffer(4);

			value = _buffer[0] | ((uint)_buffer[1] << 8) | ((uint)_buffer[2] << 16) | ((uint)_buffer[3] << 24);
			return true;
		}

		value = 0;
		return false;
	}

	public bool TryReadInt32(out int value)
	{
		if (CanRead(4))
		{
			FillBuffer(4);

			// The byte shifted by 24 lands in the sign bit, so bytes FF FF FF FF give -1.
			value = _buffer[0] | (_buffer[1] << 8) | (_buffer[2] << 16) | (_buffer[3] << 24);
			return true;
		}

		value = 0;
		return false;
	}

	public bool TryReadInt64(out long value)
	{
		if (CanRead(8))
		{
			FillBuffer(8);

			uint lo = _buffer[0] | ((uint)_buffer[1] << 8) | ((uint)_buffer[2] << 16) | ((uint)_buffer[3] << 24);
			uint hi = _buffer[4] | ((uint)_buffer[5] << 8) | ((uint)_buffer[6] << 16) | ((uint)_buffer[7] << 24);
			// lo is unsigned, so it widens without sign extension and fills only the low half.
			value = ((long)hi) << 32 | lo;
			return true;
		}

		value = 0;
		return false;
	}

	public bool TryReadUInt64(out ulong value)
	{
		if (CanRead(8))
		{
			FillBuffer(8);

			uint lo = _buffer[0] | ((uint)_buffer[1] << 8) | ((uint)_buffer[2] << 16) | ((uint)_buffer[3] << 24);
			uint hi = _buffer[4] | ((uint)_buffer[5] << 8) | ((uint)_buffer[6] << 16) | ((uint)_buffer[7] << 24);
			value = ((ulong)hi) << 32 | lo;
			return true;
		}

		value = 0;
		return false;
	}

	public bool TryReadPrefixedString(out string value)
	{
		// The length prefix is a signed 16-bit value. A negative value is treated as unreadable.
		if (!TryReadInt16(out short length) || length < 0 || !CanRead(length))
		{
			value = string.Empty;
			return false;
		}

		value = ReadStringOfLengthEx(length);
		return true;
	}

	public bool TryReadStringOfLength(int length, out string value)
	{
		// Only a positive length is accepted; zero or less throws ArgumentOutOfRangeException.
		if (length <= 0)
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1354051886), length, StringTable.Lookup(1354051873));

		if (CanRead(length))
		{
			value = ReadStringOfLength(length);
			return true;
		}
		value = string.Empty;
		return false;
	}

	public void Skip(int length)
	{
		VerifyLength(length);

		// The throwing methods mirror the Try methods: same bounds test, but ProtocolException2
		// instead of false.
		if (!CanRead(length))
			throw ProtocolException2.Create();

		ms.Position += length;
	}

	public byte[] ReadBytes(int length)
	{
		VerifyLength(length);

		if (!CanRead(length))
			throw ProtocolException2.Create();

		var bytes = new byte[length];
		// CanRead has already shown that length bytes are present, so the count Read returns is
		// not checked.
		_ = ms.Read(bytes, 0, length);
		return bytes;
	}

	public byte ReadByte()
	{
		if (!CanRead(1))
			throw ProtocolException2.Create();

		FillBuffer(1);
		return (_buffer[0]);
	}

	public sbyte ReadSByte()
	{
		if (!CanRead(1))
			throw ProtocolException2.Create();

		FillBuffer(1);
		return unchecked((sbyte)_buffer[0]);
	}

	public bool ReadBool()
	{
		if (!CanRead(1))
			throw ProtocolException2.Create();

		FillBuffer(1);
		return (_buffer[0] != 0);
	}

	public short ReadInt16()
	{
		if (!CanRead(2))
			throw ProtocolException2.Create();

		FillBuffer(2);
		return unchecked((short)(_buffer[0] | (_buffer[1] << 8)));
	}

	public ushort ReadUInt16()
	{
		if (!CanRead(2))
			throw ProtocolException2.Create();

		FillBuffer(2);
		return (ushort)(_buffer[0] | (_buffer[1] << 8));
	}

	public int ReadInt32()
	{
		if (!CanRead(4))
			throw ProtocolException2.Create();

		FillBuffer(4);
		return _buffer[0] | (_buffer[1] << 8) | (_buffer[2] << 16) | (_buffer[3] << 24);
	}

	public uint ReadUInt32()
	{
		if (!CanRead(4))
			throw ProtocolException2.Create();

		FillBuffer(4);
		return _buffer[0] | ((uint)_buffer[1] << 8) | ((uint)_buffer[2] << 16) | ((uint)_buffer[3] << 24);
	}

	public TimeSpan ReadTimeSpanMillis()
	{
		if (!CanRead(4))
			throw ProtocolException2.Create();

		FillBuffer(4);

		int milliseconds = _buffer[0] | (_buffer[1] << 8) | (_buffer[2] << 16) | (_buffer[3] << 24);
		// A signed count, so negative values give negative spans.
		return TimeSpan.FromMilliseconds(milliseconds);
	}

	public TimeSpan ReadTimeOffset(TimeSpan cycleBoundary)
	{
		if (!CanRead(5))
			throw ProtocolException2.Create();

		FillBuffer(5);

		// Five bytes: a sign flag, then a 32-bit millisecond count added to or subtracted from the
		// boundary; boundary 10 s, flag set and 2500 give 7.5 s.
		bool isNegative = _buffer[0] != 0;

		int i = _buffer[1] | (_buffer[2] << 8) | (_buffer[3] << 16) | (_buffer[4] << 24);

		if (isNegative)
			return TimeSpan.FromMilliseconds(cycleBoundary.TotalMilliseconds - i);

		return TimeSpan.FromMilliseconds(cycleBoundary.TotalMilliseconds + i);
	}

	public long ReadInt64()
	{
		if (!CanRead(8))
			throw ProtocolException2.Create();

		FillBuffer(8);

		uint lo = _buffer[0] | ((uint)_buffer[1] << 8) | ((uint)_buffer[2] << 16) | ((uint)_buffer[3] << 24);
		uint hi = _buffer[4] | ((uint)_buffer[5] << 8) | ((uint)_buffer[6] << 16) | ((uint)_buffer[7] << 24);

		// The unchecked cast keeps the bit pattern, so a high half with its top bit set gives a
		// negative result.
		return unchecked((long)(((ulong)hi << 32) | lo));
	}

	public ulong ReadUInt64()
	{
		if (!CanRead(8))
			throw ProtocolException2.Create();

		FillBuffer(8);

		uint lo = _buffer[0] | ((uint)_buffer[1] << 8) | ((uint)_buffer[2] << 16) | ((uint)_buffer[3] << 24);
		uint hi = _buffer[4] | ((uint)_buffer[5] << 8) | ((uint)_buffer[6] << 16) | ((uint)_buffer[7] << 24);

		var _uint64 = ((ulong)hi << 32) | lo;

		return _uint64;
	}

	public DateTime ReadFileTime()
	{
		if (!CanRead(8))
			throw ProtocolException2.Create();

		FillBuffer(8);

		uint lo = _buffer[0] | ((uint)_buffer[1] << 8) | ((uint)_buffer[2] << 16) | ((uint)_buffer[3] << 24);
		uint hi = _buffer[4] | ((uint)_buffer[5] << 8) | ((uint)_buffer[6] << 16) | ((uint)_buffer[7] << 24);

		// FromFileTime reads Windows file-time ticks and returns local time.
		var dateTime = DateTime.FromFileTime(((long)hi << 32) | lo);

		return dateTime;
	}

	public Uuid ReadUuid()
	{
		if (!CanRead(16))
			throw ProtocolException2.Create();

		FillBuffer(16);

		uint i1 = _buffer[0] | ((uint)_buffer[1] << 8) | ((uint)_buffer[2] << 16) | ((uint)_buffer[3] << 24);
		uint i2 = _buffer[4] | ((uint)_buffer[5] << 8) | ((uint)_buffer[6] << 16) | ((uint)_buffer[7] << 24);
		uint i3 = _buffer[8] | ((uint)_buffer[9] << 8) | ((uint)_buffer[10] << 16) | ((uint)_buffer[11] << 24);
		uint i4 = _buffer[12] | ((uint)_buffer[13] << 8) | ((uint)_buffer[14] << 16) | ((uint)_buffer[15] << 24);

		// Four little-endian 32-bit words, passed to FromParts last word first.
		Uuid128.FromParts(out Uuid128 parts, i4, i3, i2, i1);

		return (Uuid)parts;
	}

	public Uuid128 ReadUuidParts()
	{
		if (!CanRead(16))
			throw ProtocolException2.Create();

		FillBuffer(16);

		uint i1 = _buffer[0] | ((uint)_buffer[1] << 8) | ((uint)_buffer[2] << 16) | ((uint)_buffer[3] << 24);
		uint i2 = _buffer[4] | ((uint)_buffer[5] << 8) | ((uint)_buffer[6] << 16) | ((uint)_buffer[7] << 24);
		uint i3 = _buffer[8] | ((uint)_buffer[9] << 8) | ((uint)_buffer[10] << 16) | ((uint)_buffer[11] << 24);
		uint i4 = _buffer[12] | ((uint)_buffer[13] << 8) | ((uint)_buffer[14] << 16) | ((uint)_buffer[15] << 24);

		Uuid128.FromParts(out Uuid128 parts, i4, i3, i2, i1);

		return parts;
	}

	public Guid ReadGuid()
	{
		if (!CanRead(16))
			throw ProtocolException2.Create();

		FillBuffer(16);
		// Uses the Guid byte order, with its first three fields little-endian and the last eight
		// bytes as they come.
		return new Guid(_buffer);
	}

	public Rectangle ReadRectangle()
	{
		// All 16 bytes are checked first, so the four ReadInt32 calls either all succeed or none
		// run.
		if (!CanRead(16))
			throw ProtocolException2.Create();

		int left = ReadInt32();
		int top = ReadInt32();
		int right = ReadInt32();
		int bottom = ReadInt32();

		return Rectangle.FromLTRB(left, top, right, bottom);
	}

	public string ReadPrefixedString()
	{
		short length = ReadInt16();

		// A negative length or a short body throws; the two length bytes are consumed either way.
		if (length < 0 || !CanRead(length))
			throw ProtocolException2.Create();

		return ReadStringOfLengthEx(length);
	}

	public string ReadExactString(int length)
	{
		if (length <= 0)
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1354055399), length, StringTable.Lookup(1354051873));

		if (!CanRead(length))
			throw ProtocolException2.Create();

		return ReadStringOfLength(length);
	}

	public void Reset()
	{
		// The old stream is disposed and a fresh one taken, so positions and counters restart from
		// zero.
		ms.Dispose();
		ms = MemoryStreamFactory.GetInstance().GetStream();
		bytesDecoded = 0;
		_positionAtStartOfMessageBody = 0;

		SetMode(ReadState.ReadPacketLength);
	}

	public byte[] ReadRemaining()
	{
		// Reads from the current position to the end of fed data, leaving the position there.
		byte[] bytes = new byte[GetRemaining()];
		ms.Read(bytes, 0, GetRemaining());
		return bytes;
	}

	public void ReadInto(BinaryPacketWriter writer)
	{
		// The pooled array may be longer than requested, so only the first GetRemaining() bytes are
		// written out.
		int count = GetRemaining();
		byte[] buffer = ArrayPool<byte>.Instance().Rent(count);
		ms.Read(buffer, 0, count);
		byte[] bytes = new byte[count];
		Array.Copy(buffer, bytes, count);
		writer.WriteBytes(bytes);
		ArrayPool<byte>.Instance().Return(buffer, false);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	private bool CanRead(int remainingBufferBytes) => ms.Position + remainingBufferBytes <= bytesDecoded;

	private static void VerifyLength(int length)
	{
		if ((length < 0))
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1354055386), length, StringTable.Lookup(1354055373));
	}

	/// <summary>
	/// Fills the scratch array from the stream: a single byte via ReadByte, longer runs by looping
	/// until full; a count above the array's length, or the stream ending first, throws.
	/// </summary>
	private void FillBuffer(int length)
	{
		if (_buffer != null)
		{
			if (length < 0 || length > _buffer.Length)
			{
				throw new ArgumentOutOfRangeException(StringTable.Lookup(1354055311));
			}
		}

		int offset = 0;
		int lastRead = 0;

		// The stream is null once Dispose has run.
		if (ms == null)
			throw new NullReferenceException(StringTable.Lookup(1354055298));

		if (length == 1)
		{
			lastRead = ms.ReadByte();

			if (lastRead == -1)
				throw new EndOfStreamException();

			_buffer[0] = (byte)lastRead;

			return;
		}

		do
		{
			lastRead = ms.Read(_buffer, offset, length - offset);
			if (lastRead == 0)
			{
				throw new EndOfStreamException();
			}
			offset += lastRead;
		}
		while (offset < length);
	}

	public void Dispose() => Dispose(true);

	private void Dispose(bool disposing)
	{
		// The flag makes a second Dispose do nothing, so the pooled array is returned once.
		if (!_isDisposed && disposing)
		{
			ms.Dispose();
			ms = null;

			ArrayPool<byte>.Instance().Return(_buffer, false);
			_buffer = null;

			_isDisposed = true;
		}
	}

	/// <summary>
	/// Provides a safe decoding context and protects against condition where a reader may 
	/// read beyond the end of the payload byte array.
	/// </summary>
	/// <param name="decoder">A user delegated decoding action</param>
	public bool TryRead(Action<PacketReader> decoder)
	{
		if (decoder is null)
			throw new ArgumentNullException(StringTable.Lookup(1354055278), StringTable.Lookup(1354052700));

		// Saved so a decoder that fails midway leaves the position where it began; exceptions
		// other than ProtocolException2 propagate with the position wherever the decoder left it.
		long endOfCurrentBufferPosition = ms.Position;

		try
		{
			decoder(this);
			return true;
		}
		catch (ProtocolException2)
		{
			ms.Position = endOfCurrentBufferPosition;
			return false;
		}
	}

	/// <summary>
	/// Provides a safe decoding context and protects against condition where a reader may attempt to read
	/// beyond the end of the payload byte array. A second delegate is invoked when the read fails.
	/// </summary>
	/// <param name="decoder">User decoder</param>
	/// <param name="error">Error handler</param>
	/// <returns></returns>
	public bool TryReadOrElse(Action<PacketReader> decoder, Action error)
	{
		if (decoder is null)
			throw new ArgumentNullException(StringTable.Lookup(1354055265), StringTable.Lookup(1354052700));

		if (error is null)
			throw new ArgumentNullException(StringTable.Lookup(1354055252), StringTable.Lookup(1354052700));

		long position = ms.Position;

		bool success;

		try
		{
			decoder(this);
			success = true;
		}
		catch (ProtocolException2)
		{
			ms.Position = position;
			success = false;
		}

		// The handler runs after the position is restored and outside the catch, so its own
		// exceptions propagate.
		if (!success)
			error();

		return success;
	}

	public T ReadOr<T>(Func<PacketReader, T> decoder, Func<T> error)
	{
		if (decoder is null)
			throw new ArgumentNullException(StringTable.Lookup(1354055247), StringTable.Lookup(1354052700));

		if (error is null)
			throw new ArgumentNullException(StringTable.Lookup(1354055234), StringTable.Lookup(1354052700));

		long endOfCurrentBufferPosition = ms.Position;

		T result = default(T);
		bool success;

		try
		{
			result = decoder(this);
			success = true;
		}
		catch (ProtocolException2)
		{
			ms.Position = endOfCurrentBufferPosition;
			success = false;
		}

		// On failure the handler's value is returned in place of the decoder's.
		if (!success)
			result = error();

		return result;
	}
}
