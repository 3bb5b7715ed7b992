/*
 * Converts between a Color and a packed 32-bit ARGB value, with alpha in the top byte and blue in
 * the lowest.
 */
using System.Drawing;

internal static class ColorExtensions3
{
    public static Color ToColor(this uint value)
    {
        return Color.FromArgb((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
    }

    public static uint ToUInt(this Color value)
    {
        return (uint)((value.A << 24) | (value.R << 16) | (value.G << 8) | value.B);
    }
}
