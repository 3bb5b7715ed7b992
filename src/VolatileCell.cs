/*
 * Each Transfer overload reads the shared source field with a volatile read, stores it through the
 * reference, and writes it back to sink with a volatile write. The byte and char overloads
 * truncate to the low bits. The one-argument Clear clears GetLength(0) elements from the start.
 */
using System;
using System.Threading;

internal static class VolatileCell
{
    private static int source;
    private static int sink;

    public static void Transfer(ref byte value)
    {
        value = (byte)Volatile.Read(ref source);
        Volatile.Write(ref sink, value);
    }
    public static void Transfer(ref int value)
    {
        value = Volatile.Read(ref source);
        Volatile.Write(ref sink, value);
    }
    public static void Transfer(ref long value)
    {
        value = Volatile.Read(ref source);
        Volatile.Write(ref sink, (int)value);
    }
    public static void Transfer(ref char value)
    {
        value = (char)Volatile.Read(ref source);
        Volatile.Write(ref sink, value);
    }
    public static void Clear(Array array, int index, int length)
    {
        Array.Clear(array, index, length);
    }
    public static void Clear(Array array)
    {
        Clear(array, 0, array.GetLength(0));
    }
}
