using System.IO;
using System.Text;

/// <summary>
/// Reads the big-endian numbers and fixed-length texts of binary file formats.
/// </summary>
internal static class BinaryHelper
{
    public static uint ReadBigEndianUInt32(BinaryReader reader)
    {
        byte[] bytes = reader.ReadBytes(4);
        if (bytes.Length < 4)
        {
            throw new EndOfStreamException();
        }
        return (uint)(bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3]);
    }

    /// <summary>
    /// Reads count bytes as text; a null encoding reads them as ASCII.
    /// </summary>
    public static string ReadString(BinaryReader reader, int count, Encoding encoding)
    {
        byte[] bytes = reader.ReadBytes(count);
        return (encoding ?? Encoding.ASCII).GetString(bytes);
    }
}
