/*
 * Log2Ceiling picks the smallest shift whose block of 16 << shift holds a positive value, and
 * GetBlockSize turns that shift back into a length.
 */
using System.Runtime.CompilerServices;

internal static class BitUtils {

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int Log2Ceiling(int value) {
        // Yields the bit length of (value - 1) >> 4; for example 17 gives 1 (block 32), 33 gives 2
        // (block 64), and 16 or less gives 0.
        uint bits = (uint)(value - 1) >> 4;
        int result = 0;
        if (bits > 65535u) {
            bits >>= 16;
            result = 16;
        }
        if (bits > 255u) {
            bits >>= 8;
            result += 8;
        }
        if (bits > 15u) {
            bits >>= 4;
            result += 4;
        }
        if (bits > 3u) {
            bits >>= 2;
            result += 2;
        }
        if (bits > 1u) {
            bits >>= 1;
            result++;
        }
        return result + (int)bits;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int GetBlockSize(int shift) {
        return 16 << shift;
    }
}
