/*
 * Copies and fills array ranges where the second bound is an exclusive end index, not a count;
 * positions beyond the source keep the element type's default value.
 */
using System;

internal static class ArrayUtil
{
    public static T[] Slice<T>(T[] data, int index, int length)
    {
        // Slice(d, 2, 5) makes three slots and copies d[2] through d[4].
        T[] array = new T[length - index];
        for (int num = index; num < Math.Min(data.Length, length); num++)
        {
            array[num - index] = data[num];
        }

        return array;
    }

    public static T[] Resize<T>(T[] data, int length)
    {
        T[] array = new T[length];
        for (int num = 0; num < Math.Min(data.Length, length); num++)
        {
            array[num] = data[num];
        }

        return array;
    }

    public static void Fill<T>(T[] data, int index, int length, T value)
    {
        for (int num = index; num < length; num++)
        {
            data[num] = value;
        }
    }
}
