/*
 * Abstract stream contract: subclasses supply seeking, length, position and block reads and
 * writes. Close and Dispose both route to the protected Dispose(true) and suppress finalization.
 * Single-byte reads and writes are built on top of the block methods.
 */
using System;

internal abstract partial class StreamBase : IDisposable
{
    public abstract bool CanSeek();

    public abstract void SetLength(long length);

    public abstract long Seek(long offset, int origin);

    public abstract void SetPosition(long position);

    public abstract long GetPosition();

    public abstract bool CanRead();

    public abstract int Read(byte[] buffer, int offset, int count);

    public abstract void Write(byte[] buffer, int offset, int count);

    public virtual void Close()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public void Dispose()
    {
        Close();
    }

    /// <summary>
    /// Does nothing by default; subclasses override it to release what they hold.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
    }

    public virtual int ReadByte()
    {
        byte[] buffer = new byte[1];
        // A read of zero bytes means end of stream and gives -1; otherwise the result is the byte
        // as 0 to 255.
        if (Read(buffer, 0, 1) == 0)
        {
            return -1;
        }

        return buffer[0];
    }

    public virtual void WriteByte(byte value)
    {
        byte[] buffer = new byte[1];
        buffer[0] = value;
        Write(buffer, 0, 1);
    }
}
