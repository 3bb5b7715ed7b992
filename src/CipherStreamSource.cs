using System;
using System.IO;

/// <summary>
/// The blocks of an enciphered stream, each read and run through the cipher on demand: block n is
/// the n-th input block of the stream, and gives one output block.
/// </summary>
internal sealed class CipherStreamSource : IDisposable
{
    private readonly Stream input;

    private readonly BufferedReader cipher;

    private readonly byte[] buffer;

    public CipherStreamSource(Stream input, BufferedReader cipher)
    {
        this.input = input;
        this.cipher = cipher;
        this.buffer = new byte[cipher.KeySize()];
    }

    /// <summary>
    /// The bytes of one output block.
    /// </summary>
    public int GetBlockSize()
    {
        return this.cipher.IvSize();
    }

    public long GetLength()
    {
        long blocks = (this.input.Length + this.buffer.Length - 1) / this.buffer.Length;
        return blocks * this.GetBlockSize();
    }

    /// <summary>
    /// Writes block index into output and returns its length, 0 past the end.
    /// </summary>
    public int ReadBlock(long index, byte[] output)
    {
        this.input.Position = index * this.buffer.Length;
        int count = 0;
        int read;
        while (count < this.buffer.Length && (read = this.input.Read(this.buffer, count, this.buffer.Length - count)) > 0)
        {
            count += read;
        }
        if (count == 0)
        {
            return 0;
        }
        return this.cipher.Encrypt(this.buffer, 0, count, output, 0);
    }

    public void Dispose()
    {
        this.input.Dispose();
        this.cipher.Dispose();
    }
}
