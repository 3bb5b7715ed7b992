/*
 * Parses Windows BMP bytes held in memory. GetImageInfo reads the file header and info header
 * field by field to report size, depth and resolution. Decode seeks to fixed offsets, loads any
 * palette and unpacks the rows into an [x, y] colour array.
 */
using System.IO;

/// <summary>
/// Reads size, resolution and colour depth from a bitmap file header.
/// </summary>
internal sealed class ImageInfoReader : ImageReaderBase
{
    public ReadingSet GetImageInfo(byte[] data)
    {
        BinaryReader reader = new BinaryReader(new MemoryStream(data));
        // Skips the signature, file size, reserved bytes, pixel offset and header size, so the
        // next read lands on the width.
        reader.ReadBytes(2);
        reader.ReadUInt32();
        reader.ReadBytes(4);
        reader.ReadUInt32();
        reader.ReadUInt32();
        int width = reader.ReadInt32();
        int height = reader.ReadInt32();
        reader.ReadInt16();
        short bitsPerPixel = reader.ReadInt16();
        reader.ReadInt32();
        reader.ReadInt32();
        int horizontalPixelsPerMeter = reader.ReadInt32();
        int verticalPixelsPerMeter = reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();

        ReadingSet info = new ReadingSet();
        info.SetWidth(width);
        info.SetHeight(height);
        // Pixels per metre × 0.0254 gives pixels per inch, so 3780 gives about 96.0. The vertical
        // figure goes to SetOffset.
        info.SetScale(horizontalPixelsPerMeter * 0.0254);
        info.SetOffset(verticalPixelsPerMeter * 0.0254);
        info.SetDepth(bitsPerPixel);
        return info;
    }

    /// <summary>
    /// Decodes uncompressed 32-bit (BGRA) and 8-bit palette bitmaps, the two kinds BmpCodec
    /// writes. The first row stored is y = 0, the bottom row, unless the height is negative.
    /// </summary>
    public ArgbColor[,] Decode(byte[] data)
    {
        BinaryReader reader = new BinaryReader(new MemoryStream(data));
        // Offset 10 holds the pixel-data offset, and the reads after it land on the width at 18,
        // the height at 22 and the bit depth at 28.
        reader.BaseStream.Position = 10;
        uint pixelOffset = reader.ReadUInt32();
        reader.ReadUInt32();
        int width = reader.ReadInt32();
        int height = reader.ReadInt32();
        reader.ReadInt16();
        short bitsPerPixel = reader.ReadInt16();
        if (bitsPerPixel != 32 && bitsPerPixel != 8)
        {
            throw new System.NotSupportedException();
        }
        reader.BaseStream.Position = 46;
        int colorsUsed = (int)reader.ReadUInt32();
        // An 8-bit file whose colours-used field is 0 gets the full 256-entry palette.
        ArgbColor[] palette = new ArgbColor[bitsPerPixel == 8 && colorsUsed == 0 ? 256 : colorsUsed];
        reader.BaseStream.Position = 54;
        for (int i = 0; i < palette.Length; i++)
        {
            byte[] bgra = reader.ReadBytes(4);
            // Palette entries start at offset 54, after the two headers, and are stored blue,
            // green, red, alpha.
            palette[i] = ArgbColor.FromArgb(bgra[3], bgra[2], bgra[1], bgra[0]);
        }
        int rows = System.Math.Abs(height);
        // Rows are padded to 4 bytes, so 8 bits at width 5 gives (40 + 31) / 32 × 4 = 8 bytes, and
        // 32 bits gives 20. Seeking to each row skips this padding.
        int rowSize = (bitsPerPixel * width + 31) / 32 * 4;
        ArgbColor[,] pixels = new ArgbColor[width, rows];
        for (int row = 0; row < rows; row++)
        {
            reader.BaseStream.Position = pixelOffset + (long)row * rowSize;
            int y = height < 0 ? rows - 1 - row : row;
            for (int x = 0; x < width; x++)
            {
                if (bitsPerPixel == 8)
                {
                    pixels[x, y] = palette[reader.ReadByte()];
                }
                else
                {
                    byte[] bgra = reader.ReadBytes(4);
                    pixels[x, y] = ArgbColor.FromArgb(bgra[3], bgra[2], bgra[1], bgra[0]);
                }
            }
        }
        return pixels;
    }
}
