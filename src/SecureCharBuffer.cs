/*
 * Keeps a growable byte array inside a SecureString, one char per byte stored as byte + 1. The
 * string is copied to unmanaged memory only while a single byte is being read.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// Byte buffer kept inside a secure string.
/// </summary>
internal sealed class SecureCharBuffer : ColorBuffer, IDisposable
{
    private SecureString _buffer = new SecureString();

    public SecureCharBuffer()
    {
    }

    public int Length
    {
        get { return _buffer.Length; }
    }

    public ColorBuffer CreateEmpty()
    {
        return new SecureCharBuffer();
    }

    public void ReadByteAt(int index, out byte value)
    {
        if (index < 0 || index >= Length)
        {
            throw new ArgumentOutOfRangeException();
        }
        IntPtr pointer = IntPtr.Zero;
        char ch = '\0';
        try
        {
            // Copies the whole string to unmanaged memory and reads the UTF-16 unit at index × 2.
            // The finally block wipes the local char and zero-frees the copy even if a step fails.
            pointer = Marshal.SecureStringToGlobalAllocUnicode(_buffer);
            ch = (char)Marshal.ReadInt16(pointer, index * 2);
            value = Decode(ch, index);
        }
        finally
        {
            SecureMemory.Wipe(ref ch);
            if (pointer != IntPtr.Zero)
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }
    }

    /// <summary>
    /// Writing past the end pads with encoded zeros, so with length 2 and index 4 it appends 0 at
    /// positions 2 and 3, then the value at 4.
    /// </summary>
    public void WriteByteAt(int index, ref byte value)
    {
        int length = _buffer.Length;
        while (true)
        {
            if (length > index)
            {
                _buffer.SetAt(index, Encode(value, index));
                return;
            }
            if (length == index)
            {
                _buffer.AppendChar(Encode(value, length));
                return;
            }
            _buffer.AppendChar(Encode(0, length));
            length++;
        }
    }

    private static char Encode(byte value, int index)
    {
        // Shifts bytes 0–255 to chars 1–256 so no stored char is NUL, and Decode subtracts the 1
        // again.
        return (char)(ushort)(value + 1);
    }

    private static byte Decode(char value, int index)
    {
        return (byte)(value - 1);
    }

    public void Clear()
    {
        _buffer.Clear();
    }

    public void Dispose()
    {
        _buffer.Dispose();
        _buffer = null;
    }
}
