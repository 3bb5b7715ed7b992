using System;
using System.Collections.Generic;

/// <summary>
/// The byte store ProviderFactory falls back on: the bytes in a plain list, written and read as
/// SecureCharBuffer does (writing past the end pads the gap with zeros).
/// </summary>
internal sealed class DefaultProvider : ColorBuffer
{
    private readonly List<byte> bytes = new List<byte>();

    public int Length
    {
        get { return bytes.Count; }
    }

    public void ReadByteAt(int index, out byte value)
    {
        if (index < 0 || index >= Length)
        {
            throw new ArgumentOutOfRangeException();
        }
        value = bytes[index];
    }

    public void WriteByteAt(int index, ref byte value)
    {
        while (bytes.Count < index)
        {
            bytes.Add(0);
        }
        if (index < bytes.Count)
        {
            bytes[index] = value;
        }
        else
        {
            bytes.Add(value);
        }
    }

    public void Clear()
    {
        bytes.Clear();
    }
}
