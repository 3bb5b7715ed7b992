/*
 * Computes a 20-byte SHA-1 digest incrementally. Bytes enter through either Update overload,
 * gather four at a time, and become big-endian words through AddWord; every sixteenth word runs
 * ProcessBlock, which folds the 64-byte block into the five chaining values h1 to h5. FinalizeInto
 * pads through Finish, writes the chaining values big-endian, then calls Reset so the instance can
 * start a new message. Clone and CopyFrom duplicate the full mid-stream state, so two digests can
 * continue from one shared prefix.
 */
using System;

internal sealed class Sha1Hasher {
    /// <summary>
    /// Holds at most three bytes of an unfinished word between calls; the fourth byte completes the
    /// word and sends it to AddWord.
    /// </summary>
    private byte[] buffer;

    private int bufferOffset;

    /// <summary>
    /// Counts the message bytes passed to Update; Finish turns this count into the bit length
    /// written at the end of the padding.
    /// </summary>
    private long byteCount;

    private uint h1;

    private uint h2;

    private uint h3;

    private uint h4;

    private uint h5;

    /// <summary>
    /// Index of the next free slot in words; reaching 16 runs ProcessBlock, which sets it back to
    /// 0.
    /// </summary>
    private int wordOffset;

    /// <summary>
    /// Slots 0 to 15 hold the current block; ProcessBlock expands them into slots 16 to 79 as the
    /// message schedule.
    /// </summary>
    private uint[] words = new uint[80];

    public Sha1Hasher() {
        this.buffer = new byte[4];
        this.Reset();
    }

    /// <summary>
    /// buffer stays unset until CopyState allocates one of the source's length; words already
    /// exists from its initializer.
    /// </summary>
    public Sha1Hasher(Sha1Hasher other) {
        this.CopyState(other);
    }

    /// <summary>
    /// When this byte completes a four-byte word, the word goes to AddWord and the buffer restarts
    /// at 0.
    /// </summary>
    public void Update(byte input) {
        byte[] target = this.buffer;
        int num = this.bufferOffset;
        this.bufferOffset = num + 1;
        target[num] = input;
        if (this.bufferOffset == this.buffer.Length) {
            this.AddWord(this.buffer, 0);
            this.bufferOffset = 0;
        }

        this.byteCount++;
    }

    public void Update(byte[] input, int offset, int length) {
        // A negative length counts as zero, so nothing is read or counted.
        length = global::System.Math.Max(0, length);
        int i = 0;
        // First tops up a partly filled word; if input runs out before that, every byte stays
        // buffered. Example: with 2 bytes buffered and length 10, two bytes complete the word and
        // i becomes 2.
        if (this.bufferOffset != 0) {
            while (i < length) {
                this.buffer[this.bufferOffset++] = input[offset + i++];
                if (this.bufferOffset == 4) {
                    this.AddWord(this.buffer, 0);
                    this.bufferOffset = 0;
                    break;
                }
            }
        }

        // Feeds whole words straight from input; the end index rounds the remaining count down to
        // a multiple of four. Continuing the example, 8 bytes remain, so num is 10 and two words
        // are read.
        for (int num = ((length - i) & -4) + i; i < num; i += 4) {
            this.AddWord(input, offset + i);
        }

        // The 1 to 3 trailing bytes, if any, wait in the buffer for the next call.
        for (; i < length; this.buffer[this.bufferOffset++] = input[offset + i++]) {
        }

        this.byteCount += length;
    }

    public void Finish() {
        // The length is captured before padding, because the padding bytes below also pass through
        // Update and raise byteCount.
        long bitLength = this.byteCount << 3;
        // Appends the 0x80 marker byte, then zero bytes until the pending word is complete.
        this.Update(128);
        while (this.bufferOffset != 0) {
            this.Update(0);
        }

        // WriteLength places the 64-bit length in words 14 and 15 and the final ProcessBlock
        // consumes the last block; the slots in between are already zero because Reset and
        // ProcessBlock clear them.
        this.WriteLength(bitLength);
        this.ProcessBlock();
    }

    public int GetBlockSize() {
        return 64;
    }

    private void CopyState(Sha1Hasher other) {
        this.buffer = new byte[other.buffer.Length];
        global::System.Buffer.BlockCopy(other.buffer, 0, this.buffer, 0, other.buffer.Length);
        this.bufferOffset = other.bufferOffset;
        this.byteCount = other.byteCount;
        this.h1 = other.h1;
        this.h2 = other.h2;
        this.h3 = other.h3;
        this.h4 = other.h4;
        this.h5 = other.h5;
        global::System.Array.Copy(other.words, 0, this.words, 0, other.words.Length);
        this.wordOffset = other.wordOffset;
    }

    public int GetHashSize() {
        return 20;
    }

    /// <summary>
    /// The sixteenth word completes a 64-byte block and runs ProcessBlock at once.
    /// </summary>
    public void AddWord(byte[] input, int offset) {
        this.words[this.wordOffset] = ReadUInt32BigEndian(input, offset);
        if (++this.wordOffset == 16) {
            this.ProcessBlock();
        }
    }

    public void WriteLength(long bitLength) {
        // Words 14 and 15 must be free for the length; at wordOffset 15 no room is left, so that
        // block is compressed first and the length goes into a fresh all-zero block.
        if (this.wordOffset > 14) {
            this.ProcessBlock();
        }

        // High 32 bits go to word 14 and low 32 bits to word 15. Example: a 3-byte message gives
        // bitLength 24, so word 14 is 0 and word 15 is 24.
        this.words[14] = (uint)(bitLength >> 32);
        this.words[15] = (uint)bitLength;
    }

    /// <summary>
    /// Writes the five chaining values as 20 big-endian bytes from offset, so output needs at least
    /// offset + 20 bytes; returns 20.
    /// </summary>
    public int FinalizeInto(byte[] output, int offset) {
        this.Finish();
        WriteUInt32BigEndian(this.h1, output, offset);
        WriteUInt32BigEndian(this.h2, output, offset + 4);
        WriteUInt32BigEndian(this.h3, output, offset + 8);
        WriteUInt32BigEndian(this.h4, output, offset + 12);
        WriteUInt32BigEndian(this.h5, output, offset + 16);
        // Reset readies the instance for a new message, so the finished message's state cannot be
        // read again.
        this.Reset();
        return 20;
    }

    /// <summary>
    /// Restores the empty-message state: zero counts, cleared buffer and words, and the five fixed
    /// starting chaining values.
    /// </summary>
    public void Reset() {
        this.byteCount = 0L;
        this.bufferOffset = 0;
        global::System.Array.Clear(this.buffer, 0, this.buffer.Length);
        this.h1 = 1732584193u;
        this.h2 = 4023233417u;
        this.h3 = 2562383102u;
        this.h4 = 271733878u;
        this.h5 = 3285377520u;
        this.wordOffset = 0;
        global::System.Array.Clear(this.words, 0, this.words.Length);
    }

    /// <summary>
    /// Takes each bit from y where x has a 1 and from z where x has a 0; used in steps 0 to 19.
    /// </summary>
    private static uint Choose(uint x, uint y, uint z) {
        return (x & y) | (~x & z);
    }

    /// <summary>
    /// Used in steps 20 to 39 and 60 to 79.
    /// </summary>
    private static uint Parity(uint x, uint y, uint z) {
        return x ^ y ^ z;
    }

    /// <summary>
    /// A result bit is 1 wherever at least two inputs have a 1; used in steps 40 to 59.
    /// </summary>
    private static uint Majority(uint x, uint y, uint z) {
        return (x & y) | (x & z) | (y & z);
    }

    private void ProcessBlock() {
        // Each new word is the XOR of the words 3, 8, 14 and 16 places back, rotated left by one
        // bit.
        for (int i = 16; i < 80; i++) {
            uint num = this.words[i - 3] ^ this.words[i - 8] ^ this.words[i - 14] ^ this.words[i - 16];
            this.words[i] = (num << 1) | (num >> 31);
        }

        uint num2 = this.h1;
        uint num3 = this.h2;
        uint num4 = this.h3;
        uint num5 = this.h4;
        uint num6 = this.h5;
        int num7 = 0;
        // Each of the four loops runs 4 passes of 5 steps, so each stage covers 20 steps and num7
        // walks all 80 words. Instead of shifting five variables every step, the steps rotate
        // which local plays which role, and after five steps the roles line up again.
        for (int j = 0; j < 4; j++) {
            // A step adds the rotate-left-by-5 of one value, the stage function, a schedule word
            // and the stage constant; the next line rotates another value left by 30.
            num6 += ((num2 << 5) | (num2 >> 27)) + Choose(num3, num4, num5) + words[num7++] + 1518500249u;
            num3 = (num3 << 30) | (num3 >> 2);
            num5 += ((num6 << 5) | (num6 >> 27)) + Choose(num2, num3, num4) + words[num7++] + 1518500249u;
            num2 = (num2 << 30) | (num2 >> 2);
            num4 += ((num5 << 5) | (num5 >> 27)) + Choose(num6, num2, num3) + words[num7++] + 1518500249u;
            num6 = (num6 << 30) | (num6 >> 2);
            num3 += ((num4 << 5) | (num4 >> 27)) + Choose(num5, num6, num2) + words[num7++] + 1518500249u;
            num5 = (num5 << 30) | (num5 >> 2);
            num2 += ((num3 << 5) | (num3 >> 27)) + Choose(num4, num5, num6) + words[num7++] + 1518500249u;
            num4 = (num4 << 30) | (num4 >> 2);
        }

        for (int k = 0; k < 4; k++) {
            num6 += ((num2 << 5) | (num2 >> 27)) + Parity(num3, num4, num5) + words[num7++] + 1859775393u;
            num3 = (num3 << 30) | (num3 >> 2);
            num5 += ((num6 << 5) | (num6 >> 27)) + Parity(num2, num3, num4) + words[num7++] + 1859775393u;
            num2 = (num2 << 30) | (num2 >> 2);
            num4 += ((num5 << 5) | (num5 >> 27)) + Parity(num6, num2, num3) + words[num7++] + 1859775393u;
            num6 = (num6 << 30) | (num6 >> 2);
            num3 += ((num4 << 5) | (num4 >> 27)) + Parity(num5, num6, num2) + words[num7++] + 1859775393u;
            num5 = (num5 << 30) | (num5 >> 2);
            num2 += ((num3 << 5) | (num3 >> 27)) + Parity(num4, num5, num6) + words[num7++] + 1859775393u;
            num4 = (num4 << 30) | (num4 >> 2);
        }

        for (int l = 0; l < 4; l++) {
            num6 += ((num2 << 5) | (num2 >> 27)) + Majority(num3, num4, num5) + words[num7++] + 2400959708u;
            num3 = (num3 << 30) | (num3 >> 2);
            num5 += ((num6 << 5) | (num6 >> 27)) + Majority(num2, num3, num4) + words[num7++] + 2400959708u;
            num2 = (num2 << 30) | (num2 >> 2);
            num4 += ((num5 << 5) | (num5 >> 27)) + Majority(num6, num2, num3) + words[num7++] + 2400959708u;
            num6 = (num6 << 30) | (num6 >> 2);
            num3 += ((num4 << 5) | (num4 >> 27)) + Majority(num5, num6, num2) + words[num7++] + 2400959708u;
            num5 = (num5 << 30) | (num5 >> 2);
            num2 += ((num3 << 5) | (num3 >> 27)) + Majority(num4, num5, num6) + words[num7++] + 2400959708u;
            num4 = (num4 << 30) | (num4 >> 2);
        }

        for (int m = 0; m < 4; m++) {
            num6 += ((num2 << 5) | (num2 >> 27)) + Parity(num3, num4, num5) + words[num7++] + 3395469782u;
            num3 = (num3 << 30) | (num3 >> 2);
            num5 += ((num6 << 5) | (num6 >> 27)) + Parity(num2, num3, num4) + words[num7++] + 3395469782u;
            num2 = (num2 << 30) | (num2 >> 2);
            num4 += ((num5 << 5) | (num5 >> 27)) + Parity(num6, num2, num3) + words[num7++] + 3395469782u;
            num6 = (num6 << 30) | (num6 >> 2);
            num3 += ((num4 << 5) | (num4 >> 27)) + Parity(num5, num6, num2) + words[num7++] + 3395469782u;
            num5 = (num5 << 30) | (num5 >> 2);
            num2 += ((num3 << 5) | (num3 >> 27)) + Parity(num4, num5, num6) + words[num7++] + 3395469782u;
            num4 = (num4 << 30) | (num4 >> 2);
        }

        // Adds the block's result into the chaining values modulo 2^32.
        this.h1 += num2;
        this.h2 += num3;
        this.h3 += num4;
        this.h4 += num5;
        this.h5 += num6;
        this.wordOffset = 0;
        // Only slots 0 to 15 need clearing, since the next block rewrites 16 to 79 before reading
        // them; zeroed slots also supply the padding that WriteLength relies on.
        global::System.Array.Clear(this.words, 0, 16);
    }

    private static void WriteUInt32BigEndian(uint value, byte[] output, int offset) {
        output[offset] = (byte)(value >> 24);
        output[offset + 1] = (byte)(value >> 16);
        output[offset + 2] = (byte)(value >> 8);
        output[offset + 3] = (byte)value;
    }

    private static uint ReadUInt32BigEndian(byte[] input, int offset) {
        return (uint)((input[offset] << 24) | (input[offset + 1] << 16) | (input[offset + 2] << 8) | input[offset + 3]);
    }

    /// <summary>
    /// The copy gets its own buffer and words array, so later updates to either instance leave the
    /// other unchanged.
    /// </summary>
    public Sha1Hasher Clone() {
        return new Sha1Hasher(this);
    }

    /// <summary>
    /// Replaces this instance's whole state with the other's, allocating a new buffer of the
    /// source's length.
    /// </summary>
    public void CopyFrom(Sha1Hasher other) {
        this.CopyState(other);
    }
}
