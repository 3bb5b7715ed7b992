/*
 * Reads primitive values, length-prefixed strings and characters from a StreamBase, decoding text
 * through one Encoding's stateful Decoder. Fixed-size numbers go through FillBuffer into the
 * shared buffer field and are then assembled in a byte order set by each method. Floats, doubles
 * and decimals are first rearranged into a scratch array and handed to a reused BinaryReader or to
 * DecodeDecimal. When the stream is a BufferedByteSource, ReadInt32 and the character readers work
 * from its own buffer instead. Close or Dispose closes the stream and nulls the fields, after
 * which any read that calls EnsureNotClosed throws.
 */
using System;
using System.IO;
using System.Text;

internal sealed class BinaryStreamReader2 : IDisposable
{
    private StreamBase stream;
    /// <summary>
    /// Holds the bytes of one fixed-size read; it is at least 16 long, so ReadDecimal's 16-byte
    /// FillBuffer fits.
    /// </summary>
    private byte[] buffer;
    /// <summary>
    /// Keeps state between GetChars calls, so a multi-byte character split across two chunks still
    /// decodes.
    /// </summary>
    private Decoder decoder;
    /// <summary>
    /// 128-byte staging area for text bytes, allocated on the first text read.
    /// </summary>
    private byte[] charBytes;
    private char[] singleChar;
    /// <summary>
    /// Sized by GetMaxCharCount(128), so one full 128-byte chunk always decodes into it.
    /// </summary>
    private char[] charBuffer;
    private int maxCharsSize;
    /// <summary>
    /// True only for UnicodeEncoding, where each character takes two bytes; the character readers
    /// double their byte counts when it is set.
    /// </summary>
    private bool twoBytesPerChar;
    /// <summary>
    /// Turns on the direct-buffer paths in InternalReadChars and ReadInt32.
    /// </summary>
    private bool isBufferedSource;
    private byte[] scratch;
    private MemoryStream memoryStream;
    private BinaryReader binaryReader;

    private BinaryStreamReader2(StreamBase stream, Encoding encoding)
    {
        if (stream == null)
        {
            throw new ArgumentNullException();
        }
        if (encoding == null)
        {
            throw new ArgumentNullException();
        }
        if (!stream.CanRead())
        {
            throw new ArgumentException();
        }
        this.stream = stream;
        this.decoder = encoding.GetDecoder();
        this.maxCharsSize = encoding.GetMaxCharCount(0x80);
        int maxByteCount = encoding.GetMaxByteCount(1);
        if (maxByteCount < 0x10)
        {
            maxByteCount = 0x10;
        }
        this.buffer = new byte[maxByteCount];
        this.charBuffer = null;
        this.charBytes = null;
        this.twoBytesPerChar = encoding is UnicodeEncoding;
        this.isBufferedSource = this.stream is BufferedByteSource;
    }

    public StreamBase GetStream()
    {
        return this.stream;
    }

    public void Close()
    {
        this.Dispose(true);
    }

    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The field is copied and nulled before closing, so a second Close or Dispose finds
            // null and does not close the stream again.
            StreamBase copyOfStream = this.stream;
            this.stream = null;
            if (copyOfStream != null)
            {
                copyOfStream.Close();
            }
        }
        this.stream = null;
        this.buffer = null;
        this.decoder = null;
        this.charBytes = null;
        this.singleChar = null;
        this.charBuffer = null;
    }

    void IDisposable.Dispose()
    {
        this.Dispose(true);
    }

    public int PeekChar()
    {
        this.EnsureNotClosed();
        // Peeking has to rewind, so on a non-seekable stream it returns -1 as if at the end,
        // without consuming anything.
        if (!this.stream.CanSeek())
        {
            return -1;
        }
        long position = this.stream.GetPosition();
        int num2 = this.ReadCharCode();
        this.stream.SetPosition(position);
        return num2;
    }

    public int ReadCharCode()
    {
        this.EnsureNotClosed();
        return this.InternalReadOneChar();
    }

    public bool ReadBoolean()
    {
        this.FillBuffer(1);
        // Any nonzero byte reads as true.
        return (this.buffer[0] != 0);
    }

    public byte ReadByte()
    {
        this.EnsureNotClosed();
        int num = this.stream.ReadByte();
        // End of stream is an error here, unlike ReadCharCode, which returns -1.
        if (num == -1)
        {
            throw new Exception();
        }
        return (byte)num;
    }

    public sbyte ReadSByte()
    {
        this.FillBuffer(1);
        return (sbyte)this.buffer[0];
    }

    public char ReadChar()
    {
        int num = this.ReadCharCode();
        if (num == -1)
        {
            throw new Exception();
        }
        return (char)num;
    }

    private static decimal CreateDecimal(int lo, int mid, int hi, int flags)
    {
        // Bit 31 carries the sign and bits 16-23 the scale; the decimal constructor rejects a
        // scale above 28.
        bool isNegative = (flags & 0x80000000) != 0;
        byte scale = (byte)(flags >> 0x10);
        return new decimal(lo, mid, hi, isNegative, scale);
    }

    internal static decimal DecodeDecimal(byte[] bytes)
    {
        // Four little-endian 32-bit words in the order lo, mid, hi, flags; for example, bytes
        // 12..15 = 00 00 02 80 give flags 0x80020000, a negative value with scale 2.
        int lo = ((bytes[0] | (bytes[1] << 8)) | (bytes[2] << 0x10)) | (bytes[3] << 0x18);
        int mid = (bytes[4] | (bytes[5] << 8)) | (bytes[6] << 0x10) | (bytes[7] << 0x18);
        int hi = (bytes[8] | (bytes[9] << 8)) | (bytes[10] << 0x10) | (bytes[11] << 0x18);
        int flags = (bytes[12] | (bytes[13] << 8)) | (bytes[14] << 0x10) | (bytes[15] << 0x18);
        return CreateDecimal(lo, mid, hi, flags);
    }

    public string ReadString()
    {
        int num;
        int startPos = 0;
        this.EnsureNotClosed();
        // The prefix is a byte count, not a character count.
        num = this.Read7BitEncodedInt();
        if (num < 0)
        {
            throw new IOException();
        }
        if (num == 0)
        {
            return string.Empty;
        }
        if (this.charBytes == null)
        {
            this.charBytes = new byte[0x80];
        }
        if (this.charBuffer == null)
        {
            this.charBuffer = new char[this.maxCharsSize];
        }
        StringBuilder builder = null;
        do
        {
            int bytesRead;
            // Reads at most 128 bytes per pass; a 300-byte string comes in chunks of 128, 128 and
            // 44, or in more chunks if Read returns fewer bytes.
            int chunkSize = ((num - startPos) > 0x80) ? 0x80 : (num - startPos);
            bytesRead = this.stream.Read(this.charBytes, 0, chunkSize);
            if (bytesRead == 0)
            {
                throw new Exception();
            }
            int charsRead = this.decoder.GetChars(this.charBytes, 0, bytesRead, this.charBuffer, 0);
            // When the whole string arrives in the first Read, it is returned without a
            // StringBuilder.
            if ((startPos == 0) && (bytesRead == num))
            {
                return new string(this.charBuffer, 0, charsRead);
            }
            if (builder == null)
            {
                builder = new StringBuilder(num);
            }
            builder.Append(this.charBuffer, 0, charsRead);
            startPos += bytesRead;
        }
        while (startPos < num);
        return builder.ToString();
    }

    public int ReadChars(char[] buffer, int index, int count)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException(StringTable.Lookup(1354044929), StringTable.Lookup(1354045428));
        }
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if ((buffer.Length - index) < count)
        {
            throw new ArgumentException();
        }
        this.EnsureNotClosed();
        return this.InternalReadChars(buffer, index, count);
    }

    private int InternalReadChars(char[] chars, int index, int charCount)
    {
        int charsRead = 0;
        int count = 0;
        int remaining = charCount;
        if (this.charBytes == null)
        {
            this.charBytes = new byte[0x80];
        }
        while (remaining > 0)
        {
            count = remaining;
            if (this.twoBytesPerChar)
            {
                // UTF-16 needs two bytes per char, and either way the count is capped at 128; for
                // example, 100 chars remaining ask for 200 bytes, which is capped to 128 and
                // yields up to 64 chars.
                count = count << 1;
            }
            if (count > 0x80)
            {
                count = 0x80;
            }
            if (this.isBufferedSource)
            {
                BufferedByteSource source = (BufferedByteSource)this.stream;
                int offset = source.GetOffset();
                // Advance reports how many bytes it actually moved past, and those bytes are
                // decoded straight from the source's buffer at the offset taken before advancing,
                // with no copy into charBytes.
                count = source.Advance(count);
                if (count == 0)
                {
                    // At end of data it returns the count filled so far, which can be less than
                    // charCount.
                    return (charCount - remaining);
                }
                charsRead = this.decoder.GetChars(source.GetBuffer(), offset, count, chars, index);
            }
            else
            {
                count = this.stream.Read(this.charBytes, 0, count);
                if (count == 0)
                {
                    return (charCount - remaining);
                }
                charsRead = this.decoder.GetChars(this.charBytes, 0, count, chars, index);
            }
            // A decoder can return fewer chars than bytes, so progress is counted in chars and the
            // loop runs until charCount is met or the data ends.
            remaining -= charsRead;
            index += charsRead;
        }
        return charCount;
    }

    private int InternalReadOneChar()
    {
        int charsDecoded = 0;
        int byteCount = 0;
        long position = 0L;
        // Remembers where the character starts so that a decoding failure can rewind to it.
        if (this.stream.CanSeek())
        {
            position = this.stream.GetPosition();
        }
        if (this.charBytes == null)
        {
            this.charBytes = new byte[0x80];
        }
        if (this.singleChar == null)
        {
            this.singleChar = new char[1];
        }
        // A decoder yields nothing until a multi-byte sequence is complete, so bytes are fed one
        // at a time (two for UTF-16) until a char appears.
        while (charsDecoded == 0)
        {
            byteCount = this.twoBytesPerChar ? 2 : 1;
            int num3 = this.stream.ReadByte();
            this.charBytes[0] = (byte)num3;
            if (num3 == -1)
            {
                byteCount = 0;
            }
            if (byteCount == 2)
            {
                num3 = this.stream.ReadByte();
                this.charBytes[1] = (byte)num3;
                if (num3 == -1)
                {
                    // A missing second byte leaves one byte for the decoder, which holds it as
                    // partial state.
                    byteCount = 1;
                }
            }
            if (byteCount == 0)
            {
                return -1;
            }
            try
            {
                charsDecoded = this.decoder.GetChars(this.charBytes, 0, byteCount, this.singleChar, 0);
            }
            catch
            {
                if (this.stream.CanSeek())
                {
                    // Seeks back by the bytes consumed, so the stream stands where the character
                    // began, then rethrows the same exception.
                    this.stream.Seek(position - this.stream.GetPosition(), (int)SeekOrigin.Current);
                }
                throw;
            }
        }
        if (charsDecoded == 0)
        {
            return -1;
        }
        return this.singleChar[0];
    }

    public char[] ReadChars(int count)
    {
        this.EnsureNotClosed();
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        char[] buffer = new char[count];
        int length = this.InternalReadChars(buffer, 0, count);
        if (length != count)
        {
            char[] copy = new char[length];
            // BlockCopy counts bytes and each char is two, hence 2 * length.
            Buffer.BlockCopy(buffer, 0, copy, 0, 2 * length);
            buffer = copy;
        }
        return buffer;
    }

    public int ReadBytes(byte[] buffer, int index, int count)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException();
        }
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if ((buffer.Length - index) < count)
        {
            throw new ArgumentException();
        }
        this.EnsureNotClosed();
        // A single Read, which may return fewer than count bytes before the end of the stream.
        return this.stream.Read(buffer, index, count);
    }

    private void EnsureNotClosed()
    {
        // Dispose nulls the stream, so a null stream means the reader is closed.
        if (this.stream == null)
        {
            throw new Exception();
        }
    }

    public byte[] ReadBytes(int count)
    {
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        this.EnsureNotClosed();
        byte[] buffer = new byte[count];
        int num = 0;
        do
        {
            // num + count stays equal to the original count, so each Read fills exactly the
            // unfilled tail.
            int num2 = this.stream.Read(buffer, num, count);
            if (num2 == 0)
            {
                break;
            }
            num += num2;
            count -= num2;
        }
        while (count > 0);
        // At end of stream the result is cut down to the bytes actually read.
        if (num != buffer.Length)
        {
            byte[] copy = new byte[num];
            Buffer.BlockCopy(buffer, 0, copy, 0, num);
            buffer = copy;
        }
        return buffer;
    }

    private void FillBuffer(int numBytes)
    {
        this.EnsureNotClosed();
        int startPos = 0;
        int bytesRead = 0;
        if (numBytes == 1)
        {
            bytesRead = this.stream.ReadByte();
            if (bytesRead == -1)
            {
                throw new Exception();
            }
            this.buffer[0] = (byte)bytesRead;
        }
        else
        {
            do
            {
                // Loops because Read may return fewer bytes than asked; running out before
                // numBytes is an error.
                bytesRead = this.stream.Read(this.buffer, startPos, numBytes - startPos);
                if (bytesRead == 0)
                {
                    throw new Exception();
                }
                startPos += bytesRead;
            }
            while (startPos < numBytes);
        }
    }

    internal int Read7BitEncodedInt()
    {
        int num2;
        int lengthMulti = 0;
        int num3 = 0;
        do
        {
            // Five bytes (shifts 0, 7, 14, 21 and 28) cover 32 bits, so a sixth continuation byte
            // raises FormatException.
            if (num3 == 0x23)
            {
                throw new FormatException();
            }
            num2 = this.ReadByte();
            // The low 7 bits carry the value and the high bit says another byte follows; for
            // example, 0xAC 0x02 gives 0x2C + (2 << 7) = 300.
            lengthMulti |= (num2 & 0x7f) << num3;
            num3 += 7;
        }
        while ((num2 & 0x80) != 0);
        return lengthMulti;
    }

    public int ReadInt32()
    {
        if (this.isBufferedSource)
        {
            // The buffered source decodes the value from its own buffer.
            return ((BufferedByteSource)this.stream).ReadInt32();
        }
        this.FillBuffer(4);
        // Bytes are placed in a fixed non-sequential order: input 01 02 03 04 gives 0x02010304.
        return ((((this.buffer[3] | (this.buffer[2] << 8)) | (this.buffer[1] << 0x18)) | (this.buffer[0] << 0x10)));
    }

    public uint ReadUInt32()
    {
        this.FillBuffer(4);
        // From low to high the byte order is 0, 2, 1, 3, so input 01 02 03 04 gives 0x04020301.
        return (uint)(((((this.buffer[2] << 8) | (this.buffer[1] << 0x10)) | (this.buffer[3] << 0x18)) | this.buffer[0]));
    }

    public long ReadInt64()
    {
        this.FillBuffer(8);
        // The low word takes bytes 0, 3, 7, 6 and the high word bytes 2, 4, 1, 5, lowest first;
        // num is unsigned, so OR-ing it into the long does not sign-extend.
        uint num = (uint)(((((this.buffer[0]) | (this.buffer[3] << 8)) | (this.buffer[6] << 0x18)) | (this.buffer[7] << 0x10)));
        uint num2 = (uint)((((this.buffer[2] | (this.buffer[1] << 0x10)) | (this.buffer[5] << 0x18)) | (this.buffer[4] << 8)));
        return (((long)num2) << 0x20) | num;
    }

    public ulong ReadUInt64()
    {
        this.FillBuffer(8);
        byte[] bytes = this.buffer;
        // The low word takes bytes 3, 0, 1, 6 and the high word bytes 4, 5, 7, 2, lowest byte
        // first.
        uint num = (uint)((((bytes[0] << 8) | (bytes[6] << 0x18)) | (bytes[3])) | (bytes[1] << 0x10));
        uint num2 = (uint)((((bytes[2] << 0x18) | (bytes[4])) | (bytes[7] << 0x10)) | (bytes[5] << 8));
        return (((ulong)num2) << 0x20) | num;
    }

    public short ReadInt16()
    {
        this.FillBuffer(2);
        byte[] bytes = this.buffer;
        // Plain little-endian: bytes 34 12 give 0x1234.
        return (short)((bytes[1] << 8) | bytes[0]);
    }

    public ushort ReadUInt16()
    {
        this.FillBuffer(2);
        byte[] bytes = this.buffer;
        return (ushort)((bytes[1] << 8) | bytes[0]);
    }

    private byte[] GetScratchBuffer()
    {
        // Holds 16 bytes so a decimal fits; the float, double and decimal readers share it, and
        // each overwrites the positions it uses.
        byte[] bytes = this.scratch;
        if (bytes == null)
        {
            bytes = new byte[0x10];
            this.scratch = bytes;
        }
        return bytes;
    }

    public float ReadSingle2()
    {
        this.FillBuffer(4);
        byte[] bytes = this.buffer;
        byte[] buffer = this.GetScratchBuffer();
        // Swaps each byte pair, so input 01 02 03 04 reaches BinaryReader as 02 01 04 03, which it
        // then reads little-endian.
        buffer[2] = bytes[3];
        buffer[3] = bytes[2];
        buffer[1] = bytes[0];
        buffer[0] = bytes[1];
        return this.GetReader(buffer).ReadSingle();
    }

    public double ReadDouble2()
    {
        this.FillBuffer(8);
        byte[] bytes = this.buffer;
        byte[] buffer = this.GetScratchBuffer();
        // Input bytes 0..7 land at scratch positions 0, 3, 5, 6, 2, 1, 4, 7 before a little-endian
        // ReadDouble.
        buffer[3] = bytes[1];
        buffer[1] = bytes[5];
        buffer[6] = bytes[3];
        buffer[0] = bytes[0];
        buffer[2] = bytes[4];
        buffer[5] = bytes[2];
        buffer[7] = bytes[7];
        buffer[4] = bytes[6];
        return this.GetReader(buffer).ReadDouble();
    }

    public decimal ReadDecimal()
    {
        this.FillBuffer(0x10);
        byte[] bytes = this.buffer;
        byte[] buffer = this.GetScratchBuffer();
        // Reorders all 16 bytes into the lo, mid, hi, flags layout that DecodeDecimal reads.
        buffer[6] = bytes[9];
        buffer[13] = bytes[0];
        buffer[14] = bytes[6];
        buffer[8] = bytes[1];
        buffer[9] = bytes[10];
        buffer[5] = bytes[5];
        buffer[7] = bytes[11];
        buffer[3] = bytes[8];
        buffer[4] = bytes[7];
        buffer[2] = bytes[12];
        buffer[1] = bytes[4];
        buffer[15] = bytes[2];
        buffer[10] = bytes[14];
        buffer[11] = bytes[3];
        buffer[12] = bytes[13];
        buffer[0] = bytes[15];
        return DecodeDecimal(buffer);
    }

    private BinaryReader GetReader(byte[] bytes)
    {
        MemoryStream stream = this.memoryStream;
        BinaryReader reader = this.binaryReader;
        if (stream == null)
        {
            // One MemoryStream and one BinaryReader are made on first use and reused, so later
            // float and double reads allocate nothing.
            this.memoryStream = stream = new MemoryStream(8);
            this.binaryReader = reader = new BinaryReader(stream);
        }
        else
        {
            // Rewinds before writing, so the scratch bytes overwrite the old contents instead of
            // being appended; all 16 bytes are written even though only 4 or 8 are read.
            reader.BaseStream.Position = 0L;
        }
        stream.Write(bytes, 0, bytes.Length);
        // Rewinds again so the caller's read starts at the bytes just written.
        stream.Position = 0L;
        return reader;
    }
}
