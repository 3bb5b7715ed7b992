/*
 * Encodes an ArgbColor grid as a PNG byte array without real compression. ToBitmapBytes lays the
 * pixels out as filtered scanlines, wraps them in zlib stored deflate blocks, and writes the
 * signature followed by the IHDR, pHYs, IDAT and IEND chunks. ToPaletteBitmapBytes first expands
 * indices to colors and then takes the same path. Each chunk gets a CRC-32 from the shared table
 * built in the static constructor, and the zlib stream ends with an Adler-32 of the raw scanline
 * bytes. Every intermediate buffer is a MemoryBinaryWriter whose ToArray result feeds the next
 * stage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed partial class ChecksumHelper : ImageCodec
{
    public ChecksumHelper(PngOptions options)
    {
        this.options = options;
    }

    public byte[] ToBitmapBytes(ArgbColor[,] pixels)
    {
        // The first dimension is the x axis, so num is the width and length is the height. Each
        // row takes 4 bytes per pixel plus one filter byte, so 3×2 pixels gives 3*2*4+2 = 26
        // bytes.
        int num = pixels.GetLength(0);
        int length = pixels.GetLength(1);
        byte[] array = new byte[num * length * 4 + length];
        int num2 = 0;
        for (int i = 0; i < length; i++)
        {
            // Filter type 0 (None) starts every scanline, so a decoder takes the following RGBA
            // bytes as they are.
            array[num2++] = 0;
            for (int j = 0; j < num; j++)
            {
                array[num2++] = pixels[j, i].GetRed();
                array[num2++] = pixels[j, i].GetGreen();
                array[num2++] = pixels[j, i].GetBlue();
                array[num2++] = pixels[j, i].GetAlpha();
            }
        }
        ChecksumHelper.MemoryBinaryWriter binaryWriter = new ChecksumHelper.MemoryBinaryWriter();
        binaryWriter.Write((byte)137);
        binaryWriter.Write("PNG\r\n\u001a\n".ToCharArray());
        ChecksumHelper.WriteChunk(binaryWriter, "IHDR", ChecksumHelper.CreateHeaderData(num, length));
        ChecksumHelper.WriteChunk(binaryWriter, "pHYs", ChecksumHelper.CreatePhysicalDimensionsData(this.options.HorizontalDpi, this.options.VerticalDpi));
        ChecksumHelper.WriteChunk(binaryWriter, "IDAT", ChecksumHelper.CreateUncompressedBlocks(array));
        ChecksumHelper.WriteChunk(binaryWriter, "IEND", new byte[0]);
        return binaryWriter.ToArray();
    }

    /// <summary>
    /// PNG has no palette mode here: each index is looked up and the image written as RGBA.
    /// </summary>
    public byte[] ToPaletteBitmapBytes(byte[,] indices, ArgbColor[] palette)
    {
        ArgbColor[,] pixels = new ArgbColor[indices.GetLength(0), indices.GetLength(1)];
        for (int x = 0; x < indices.GetLength(0); x++)
        {
            for (int y = 0; y < indices.GetLength(1); y++)
            {
                // An index beyond the palette length throws IndexOutOfRangeException.
                pixels[x, y] = palette[indices[x, y]];
            }
        }
        return ToBitmapBytes(pixels);
    }

    internal static uint Adler32(IEnumerable<byte> data)
    {
        uint num = 1;
        uint num2 = 0;
        foreach (byte b in data)
        {
            // 65521 is the Adler-32 modulus, and reducing at every step keeps both sums below it,
            // so they cannot overflow.
            num = (num + b) % 65521U;
            num2 = (num2 + num) % 65521U;
        }
        return (num2 << 16) | num;
    }

    private static byte[] CreateHeaderData(int width, int height)
    {
        ChecksumHelper.MemoryBinaryWriter writer = new ChecksumHelper.MemoryBinaryWriter();
        ChecksumHelper.WriteBigEndian(writer, width);
        ChecksumHelper.WriteBigEndian(writer, height);
        // Bit depth 8 and color type 6 (RGBA), then compression, filter and interlace methods 0,
        // matching the row layout built in ToBitmapBytes.
        writer.Write((byte)8);
        writer.Write((byte)6);
        writer.Write((byte)0);
        writer.Write((byte)0);
        writer.Write((byte)0);
        return writer.ToArray();
    }

    private static byte[] CreatePhysicalDimensionsData(double xp, double yp)
    {
        // Dots per inch become pixels per metre, truncated: 96 dpi gives 96/0.0254 ≈ 3779.5, which
        // is written as 3779. The trailing unit byte 1 marks metres.
        int num = (int)(xp / 0.0254);
        int num2 = (int)(yp / 0.0254);
        ChecksumHelper.MemoryBinaryWriter writer = new ChecksumHelper.MemoryBinaryWriter();
        ChecksumHelper.WriteBigEndian(writer, num);
        ChecksumHelper.WriteBigEndian(writer, num2);
        writer.Write((byte)1);
        return writer.ToArray();
    }

    private static byte[] CreateUncompressedBlocks(byte[] imgBytes)
    {
        ChecksumHelper.MemoryBinaryWriter binaryWriter = new ChecksumHelper.MemoryBinaryWriter();
        // zlib header with method 8 (deflate); 8*256+29 = 2077 is a multiple of 31, as the header
        // check requires.
        binaryWriter.Write((byte)8);
        binaryWriter.Write((byte)29);
        for (int i = 0; i < imgBytes.Length; i += 65535)
        {
            // Stored blocks hold at most 65535 bytes, so a 70000-byte input gives one block of
            // 65535 bytes and a final block of 4465.
            ushort num = (ushort)Math.Min(imgBytes.Length - i, 65535);
            // Only the last block sets the BFINAL bit; the two type bits stay 0, which marks a
            // stored block.
            byte b = (byte)((i + num < imgBytes.Length) ? 0 : 1);
            binaryWriter.Write(b);
            binaryWriter.Write((byte)num);
            binaryWriter.Write((byte)(num >> 8));
            // LEN and its ones' complement NLEN are written little-endian, unlike the big-endian
            // chunk fields.
            int num2 = ~num;
            binaryWriter.Write((byte)num2);
            binaryWriter.Write((byte)(num2 >> 8));
            binaryWriter.Write(imgBytes, i, num);
        }
        // The Adler-32 trailer covers the uncompressed bytes and is written big-endian, as zlib
        // expects.
        ChecksumHelper.WriteBigEndian(binaryWriter, ChecksumHelper.Adler32(imgBytes));
        return binaryWriter.ToArray();
    }

    private static ulong UpdateCrc(ulong checksum, IEnumerable<byte> dataBytes)
    {
        // Table-driven reflected CRC-32 step; the caller supplies the start value and applies the
        // final inversion.
        return dataBytes.Aggregate(checksum, (current, b) => ChecksumHelper.CrcTable[(int)((current ^ b) & 0xFF)] ^ (current >> 8));
    }

    private static void WriteBigEndian(BinaryWriter writer, int num)
    {
        byte[] bytes = BitConverter.GetBytes(num);
        writer.Write(bytes[3]);
        writer.Write(bytes[2]);
        writer.Write(bytes[1]);
        writer.Write(bytes[0]);
    }

    private static void WriteBigEndian(BinaryWriter writer, uint num)
    {
        byte[] bytes = BitConverter.GetBytes(num);
        writer.Write(bytes[3]);
        writer.Write(bytes[2]);
        writer.Write(bytes[1]);
        writer.Write(bytes[0]);
    }

    private static void WriteChunk(BinaryWriter writer, string tag, byte[] imgBytes)
    {
        char[] source = tag.ToCharArray();
        byte[] array = source.Select(c => (byte)c).ToArray<byte>();
        ChecksumHelper.WriteBigEndian(writer, imgBytes.Length);
        writer.Write(array);
        writer.Write(imgBytes);
        // The CRC covers the tag bytes and the data but not the length field. It starts from all
        // ones and is inverted at the end.
        uint num = (uint)ChecksumHelper.UpdateCrc(ChecksumHelper.UpdateCrc(4294967295UL, array), imgBytes) ^ uint.MaxValue;
        ChecksumHelper.WriteBigEndian(writer, num);
    }

    static ChecksumHelper()
    {
        CrcTable = new ulong[256];
        for (int i = 0; i < 256; i++)
        {
            ulong num = (uint)i;
            for (int j = 0; j < 8; j++)
            {
                if ((num & 1UL) != 0UL)
                {
                    // 3988292384 is the reflected CRC-32 polynomial that PNG uses.
                    num = 3988292384UL ^ (num >> 1);
                }
                else
                {
                    num >>= 1;
                }
            }
            ChecksumHelper.CrcTable[i] = num;
        }
    }

    private readonly PngOptions options;

    /// <summary>
    /// A binary writer over its own memory stream; ToArray returns the bytes written so far.
    /// </summary>
    private sealed class MemoryBinaryWriter : BinaryWriter
    {
        public MemoryBinaryWriter()
            : base(new MemoryStream())
        {
        }

        public byte[] ToArray()
        {
            // Flushing first makes sure no buffered bytes are left out of the returned array.
            Flush();
            return ((MemoryStream)BaseStream).ToArray();
        }
    }

    private static readonly ulong[] CrcTable;
}
