using System;
using System.Linq;

/// <summary>
/// Extension methods for byte arrays.
/// </summary>
internal static partial class ByteArrayExtensions
{
    private static readonly byte[] hexDigitValues;
    private static readonly char[][] lowerHexPairs;
    private static readonly char[][] upperHexPairs;

    static ByteArrayExtensions()
    {
        // Each byte's two hex digits in both cases, and each hex digit's value by its char code
        // (up to 'f'; any other char below it reads as 0).
        lowerHexPairs = new char[256][];
        upperHexPairs = new char[256][];
        for (int value = 0; value < 256; value++)
        {
            lowerHexPairs[value] = value.ToString("x2").ToCharArray();
            upperHexPairs[value] = value.ToString("X2").ToCharArray();
        }
        hexDigitValues = new byte['f' + 1];
        for (int digit = 0; digit < 16; digit++)
        {
            hexDigitValues[lowerHexPairs[digit][1]] = (byte)digit;
            hexDigitValues[upperHexPairs[digit][1]] = (byte)digit;
        }
    }

    /// <summary>
    /// Converts elements of an array from one type to another.
    /// </summary>
    /// <typeparam name="TInput">The type of the input elements of the array.</typeparam>
    /// <typeparam name="TOutput">The type of the output elements of the array.</typeparam>
    /// <param name="self">The array upon which the method operates.</param>
    /// <param name="project">The function that converts each element to an output element.</param>
    /// <returns>An array of the converted elements.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="self"/> or <paramref name="project"/> is <c>null</c>.</exception>
    public static TOutput[] SelectArray<TInput, TOutput>(this TInput[] self, Func<TInput, TOutput> project)
    {
        if (self == null)
        {
            throw new ArgumentNullException(nameof(self));
        }

        if (project == null)
        {
            throw new ArgumentNullException(nameof(project));
        }

        TOutput[] results = new TOutput[self.Length];
        for (int index = 0; index < self.Length; index++)
        {
            results[index] = project(self[index]);
        }

        return results;
    }

    /// <summary>
    /// Calculates the number of bytes in a byte array excluding leading or trailing zeros, keeping at least one byte.
    /// </summary>
    /// <param name="value">The byte array.</param>
    /// <param name="isLittleEndian">
    /// A value indicating the byte order of the byte array.
    /// Specify <c>null</c> to use the byte order of the platform.
    /// </param>
    /// <returns>The number of bytes in the byte array excluding leading or trailing zeros.</returns>
    public static int TrimmedLength(this byte[] value, bool? isLittleEndian)
    {
        // Count bytes starting from the end and ignore all trailing zeros.
        if (ResolveLittleEndian(isLittleEndian))
        {
            int index;
            for (index = value.Length - 1; (index >= 0) && (value[index] == 0); --index)
            {
            }

            index = index < 0 ? 0 : index;
            return index + 1;
        }
        else
        {
            // Start from the beginning and ignore all leading zeros.
            int startIndex = 0;

            for (; startIndex < value.Length && value[startIndex] == 0; startIndex++)
            {
            }

            // An all-zero array keeps its last byte as the one byte that remains.
            startIndex = startIndex >= value.Length ? value.Length - 1 : startIndex;
            return value.Length - startIndex;
        }
    }

    /// <summary>
    /// Returns a fresh byte array without leading or trailing zeros.
    /// </summary>
    /// <param name="value">The byte array.</param>
    /// <param name="isLittleEndian">
    /// A value indicating the byte order of the byte array.
    /// Specify <c>null</c> to use the byte order of the platform.
    /// </param>
    /// <returns>A fresh byte array without leading or trailing zeros.</returns>
    public static byte[] TrimZeros(this byte[] value, bool? isLittleEndian)
    {
        bool isLittle = ResolveLittleEndian(isLittleEndian);
        int count = value.TrimmedLength(new bool?(isLittle));
        byte[] result = new byte[count];
        Buffer.BlockCopy(value, isLittle ? 0 : value.Length - count, result, 0, count);
        return result;
    }

    /// <summary>
    /// Adds <paramref name="additional"/> to the end of <paramref name="value"/> to create a new byte array.
    /// </summary>
    /// <param name="value">The value to append <paramref name="additional"/> to.</param>
    /// <param name="additional">The value to append to the end of <paramref name="value"/>.</param>
    /// <returns>A new byte array representing the result of concatenating the two provided.</returns>
    public static byte[] Concat(byte[] value, byte[] additional)
    {
        byte[] arrR = new byte[value.Length + additional.Length];
        Buffer.BlockCopy(value, 0, arrR, 0, value.Length);
        Buffer.BlockCopy(additional, 0, arrR, value.Length, additional.Length);
        return arrR;
    }

    /// <summary>
    /// Adds <paramref name="second"/> and <paramref name="third"/> consecutively after <paramref name="first"/> to create a new byte array.
    /// </summary>
    /// <param name="first">The first byte array.</param>
    /// <param name="second">The second byte array.</param>
    /// <param name="third">The third byte array.</param>
    /// <returns>A new byte array representing the result of array concatenation.</returns>
    public static byte[] Concat(byte[] first, byte[] second, byte[] third)
    {
        byte[] arrR = new byte[first.Length + second.Length + third.Length];
        Buffer.BlockCopy(first, 0, arrR, 0, first.Length);
        Buffer.BlockCopy(second, 0, arrR, first.Length, second.Length);
        Buffer.BlockCopy(third, 0, arrR, first.Length + second.Length, third.Length);
        return arrR;
    }

    /// <summary>
    /// Concatenates an array of byte arrays into a one-dimensional array.
    /// </summary>
    /// <param name="sources">The byte arrays to concatenate.</param>
    /// <returns>A new byte array containing the concatenated elements of the specified byte arrays.</returns>
    public static byte[] ConcatAll(byte[][] sources)
    {
        // The length delegate is created once and cached in a static field, then reused on later
        // calls.
        Func<byte[], int> lengthSelector = LengthSelectorHolder.lengthSelector;
        if (lengthSelector == null)
        {
            lengthSelector = LengthSelectorHolder.Instance.GetLength;
            LengthSelectorHolder.lengthSelector = lengthSelector;
        }

        // Sum is checked arithmetic, so a total length above int.MaxValue throws
        // OverflowException.
        byte[] arrR = new byte[sources.Sum(lengthSelector)];
        int offset = 0;
        foreach (byte[] current in sources)
        {
            Buffer.BlockCopy(current, 0, arrR, offset, current.Length);
            offset += current.Length;
        }

        return arrR;
    }

    /// <summary>
    /// Copies an array of any type, specifying where the split occurs.
    /// </summary>
    /// <typeparam name="T">The type of the elements.</typeparam>
    /// <param name="self">The array to copy.</param>
    /// <param name="index">The index the array should be split.</param>
    /// <param name="head">The head portion of the array.</param>
    /// <param name="tail">The tail portion of the array.</param>
    public static void SplitAt<T>(this T[] self, int index, out T[] head, out T[] tail)
    {
        head = self.Take(index).ToArray();
        tail = self.Skip(index).ToArray();
    }

    /// <summary>
    /// Splits an array into two arrays at the middle of the original array.
    /// </summary>
    /// <typeparam name="T">The type to split.</typeparam>
    /// <param name="self">The array to split into two.</param>
    /// <param name="head">The head portion of the array.</param>
    /// <param name="tail">The tail portion of the array.</param>
    public static void Halve<T>(this T[] self, out T[] head, out T[] tail)
    {
        // An odd length puts the extra element in tail. Example: length 5 gives a head of 2 and a
        // tail of 3.
        self.SplitAt(self.Length / 2, out head, out tail);
    }

    public static byte[] FillRange(this byte[] self, byte value, int startIndex, int count)
    {
        // A negative startIndex or count is not caught here. The input array is left unchanged
        // because a clone is filled.
        if ((startIndex + count) > self.Length)
        {
            throw new InvalidOperationException("Inputs will overflow Array length");
        }

        byte[] result = (byte[])self.Clone();
        for (int i = startIndex; i < startIndex + count; i++)
        {
            result[i] = value;
        }

        return result;
    }

    /// <summary>
    /// spaceSize is the minimum number of hex digits; the output is padded on the left with '0' up
    /// to that width.
    /// </summary>
    public static string ToHexDump(this byte[] self, bool useLowerCase, int spaceSize, bool use7BitGroupings, bool trimLeading)
    {
        if (self.Length == 0)
        {
            return string.Empty;
        }

        int realSpaceSize = spaceSize;
        int startIndex = 0;

        // Determine real space size for padding.  Also determine the starting index.
        if (trimLeading)
        {
            // If every byte is zero, only the last byte is written.
            startIndex = self.Length - 1;
            for (int index = 0; index < self.Length; index++)
            {
                if (self[index] > 0)
                {
                    startIndex = index;
                    int newSpaceSize = (self.Length - index) * 2;
                    realSpaceSize = newSpaceSize <= spaceSize ? spaceSize : newSpaceSize;
                    break;
                }
            }
        }
        else
        {
            realSpaceSize = self.Length * 2;
            realSpaceSize = realSpaceSize < spaceSize ? spaceSize : realSpaceSize;
        }

        // Reached only when trimming finds no nonzero byte and spaceSize is 0.
        if (realSpaceSize == 0)
        {
            return "00";
        }

        int additionalSpace = 0;
        int digitCount = realSpaceSize;

        // Add in space for the spaces themselves.
        if (use7BitGroupings)
        {
            // A space goes between each pair of digits. Example: 4 digits become 4 + 1 = 5
            // characters, "00 00".
            realSpaceSize += (realSpaceSize / 2) - 1;
            additionalSpace = 1;
        }

        char[] buffer = new char[realSpaceSize];

        // Populate zeroes to all char positions
        int index2;
        for (index2 = 0; index2 < buffer.Length; index2++)
        {
            buffer[index2] = '0';
        }

        // Populate spaces where appropriate.
        if (use7BitGroupings)
        {
            for (index2 = 2; index2 < buffer.Length; index2 += 3)
            {
                buffer[index2] = ' ';
            }
        }

        // Choose the correct character array from which to get the
        // pre-calculated strings for the hex values.
        char[][] usedArray =
            useLowerCase
                ? lowerHexPairs
                : upperHexPairs;

        // Store the hex characters into the pre-created output array.
        int output = self.Length - 1;
        // The buffer is filled from the right, last byte first, and the gaps are skipped.
        for (int input = realSpaceSize - 1; output >= startIndex; )
        {
            char[] bytes1 = usedArray[self[output--]];

            // Copy the pre-created string values into the buffer.
            buffer[input--] = bytes1[1];
            buffer[input--] = bytes1[0];
            input -= additionalSpace;
        }

        int charStartIndex = 0;

        // Trim out any leading 00s if specified.
        if ((trimLeading) && (digitCount > spaceSize))
        {
            for (index2 = 0; index2 < buffer.Length; index2++)
            {
                char currentChar = buffer[index2];
                if (currentChar != '0' && currentChar != ' ')
                {
                    charStartIndex = index2;
                    break;
                }
            }
        }

        return new string(buffer, charStartIndex, realSpaceSize - charStartIndex);
    }

    /// <summary>
    /// Converts a hex string into a byte array.
    /// </summary>
    /// <param name="hex">The hex string.</param>
    /// <returns>A byte array.</returns>
    public static byte[] HexToBytes(this string hex)
    {
        if (string.IsNullOrWhiteSpace(hex))
        {
            return Array.Empty<byte>();
        }
        int byteCount;
        int stringLength;

        // If we get the '0x', offset to avoid it.
        int startPos = hex.StartsWith("0x", StringComparison.Ordinal) ? 2 : 0;
        stringLength = hex.Length - startPos;

        // The conversion logic wont work if we get an odd string.
        // An easy workaround is to add an imaginary 0 to the front.
        bool firstByteIsImaginary = false;
        // Odd length: the first digit alone makes byte 0. Example: "abc" becomes 0x0a, 0xbc.
        if (stringLength % 2 != 0)
        {
            firstByteIsImaginary = true;
            ++stringLength;
        }

        byteCount = stringLength / 2;
        byte[] colorBytes = new byte[byteCount];
        int arrayPos;

        // If we had to add the imaginary 0, just store it very quickly
        // and move forward.
        if (firstByteIsImaginary)
        {
            colorBytes[0] = hexDigitValues[hex[startPos]];
            ++startPos;
        }

        // Fill out the array, converting each pair of hex digits into a byte.
        for (arrayPos = firstByteIsImaginary ? 1 : 0; startPos < hex.Length;)
        {
            // A char code beyond the table length throws IndexOutOfRangeException.
            int word1 = hexDigitValues[hex[startPos++]];
            int word2 = hexDigitValues[hex[startPos++]];
            colorBytes[arrayPos++] = (byte)((word1 << 4) | word2);
        }

        return colorBytes;
    }

    private static bool ResolveLittleEndian(bool? value)
    {
        return value ?? BitConverter.IsLittleEndian;
    }

    [Serializable]
    private sealed partial class LengthSelectorHolder
    {
        public static Func<byte[], int> lengthSelector;
        public static readonly LengthSelectorHolder Instance = new LengthSelectorHolder();

        public int GetLength(byte[] array)
        {
            return array.Length;
        }
    }
}
