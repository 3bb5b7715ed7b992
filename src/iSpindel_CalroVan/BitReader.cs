using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace iSpindel_CalroVan
{
    /// <summary>
    /// A bit stream reader that supports reading bits and bytes from a given stream
    /// </summary>
    /// <remarks>
    /// Bits are read starting with LSB of the first byte until MSB of the last byte
    /// </remarks>
    internal sealed class BitReader : InputBuffer, IDisposable
    {
        /// <summary>
        /// Underlying byte stream
        /// </summary>
        private readonly BinaryReader reader;

        /// <summary>
        /// Index of the next bit to read from
        /// </summary>
        private int bitIndex;

        /// <summary>
        /// Dispose was called
        /// </summary>
        private bool disposed;

        private bool endOfStream;
        private int currentByte;

        /// <summary>
        /// Initializes a new instance of the <see cref="BitReader" /> class.
        /// </summary>
        /// <param name="stream">Underlying byte stream</param>
        public BitReader(Stream stream)
        {
            if (null == stream)
            {
                throw new ArgumentException(StringTable.Lookup(1354100780));
            }

            this.reader = new BinaryReader(stream);
            // Starting at 8 marks the current byte as used up, so the first ReadBit fetches a
            // fresh byte before reading anything.
            this.bitIndex = 8;
            this.endOfStream = false;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Read a single bit from the underlying stream
        /// </summary>
        /// <returns>0/1 depending on the bit value. If bit is not available returns -1.</returns>
        public override int ReadBit()
        {
            if (this.endOfStream)
            {
                return -1;
            }

            if (this.bitIndex == 8)
            {
                this.currentByte = this.reader.BaseStream.ReadByte();
                if (this.currentByte == -1)
                {
                    // Once set, the flag is never cleared, so every later ReadBit returns -1
                    // without touching the stream again.
                    this.endOfStream = true;
                    return -1;
                }

                this.bitIndex = 0;
            }

            // Bits come out least significant first: for byte 0x06, successive calls return 0, 1,
            // 1, then 0.
            var bit = (this.currentByte >> this.bitIndex) & 1;
            this.bitIndex++;

            return bit;
        }

        /// <summary>
        /// Read a single bit from the underlying data provider
        /// </summary>
        /// <returns>0/1 depending on the bit value</returns>
        public override int ReadRequiredBit()
        {
            int bit = this.ReadBit();
            if (bit != -1)
            {
                return bit;
            }

            throw new Exception(StringTable.Lookup(1354100763));
        }

        /// <summary>
        /// Get the position of the next bit within the current byte
        /// </summary>
        /// <returns>Returns a number in the range 0..7</returns>
        public override int BitOffset()
        {
            // bitIndex runs 0..8, and 8 maps to 0 here because the next bit would start a new
            // byte.
            return (this.bitIndex % 8);
        }

        /// <summary>
        /// Skip unread bits and read a byte
        /// </summary>
        /// <returns>The byte read or -1 if EOF</returns>
        public override int ReadNextByte()
        {
            // Any bits left in the current byte are dropped; the next ReadBit starts on the byte
            // after the one returned here.
            this.bitIndex = 8;
            return this.reader.BaseStream.ReadByte();
        }

        public override void Close()
        {
            this.Dispose();
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.reader.Dispose();
                }
            }

            // Set even on repeated calls, so the reader is disposed at most once.
            this.disposed = true;
        }
    }
}
