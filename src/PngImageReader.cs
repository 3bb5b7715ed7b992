/*
 * Reads PNG data held in a byte array. GetImageInfo walks the chunk list only far enough to get
 * size, bit depth and resolution, keeping 96 per inch when no resolution chunk appears. Decode
 * accepts one layout only: 8-bit samples with alpha, deflate compression, adaptive filtering and
 * no interlacing. It joins the data chunks into one zlib stream, inflates and checksums it, then
 * undoes each row's filter and fills a width-by-height color array. Both walks use ReadChunkLength
 * to bound every chunk by the bytes left.
 */
using System;
using System.IO;

internal sealed class PngImageReader : ImageReaderBase
{
    public ReadingSet GetImageInfo(byte[] bytes)
    {
        var stream = new MemoryStream(bytes);
        var reader = new BinaryReader(stream);

        // Skips the 8-byte signature and the header chunk's length and type without checking them,
        // then reads the header fields; the final read consumes the header's CRC.
        reader.ReadBytes(8);
        BinaryHelper.ReadBigEndianUInt32(reader);
        BinaryHelper.ReadString(reader, 4, null);

        int width = (int)BinaryHelper.ReadBigEndianUInt32(reader);
        int height = (int)BinaryHelper.ReadBigEndianUInt32(reader);
        byte bitDepth = reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        BinaryHelper.ReadBigEndianUInt32(reader);

        double dpiX = 96d;
        double dpiY = 96d;

        while (true)
        {
            int length = ReadChunkLength(reader);
            string chunkType = BinaryHelper.ReadString(reader, 4, null);
            // The loop ends only at the chunk type matching this lookup. Each pass reads a length,
            // a type, the body and a trailing 4-byte CRC.
            if (chunkType == StringTable.Lookup(1354098534))
            {
                break;
            }

            if (chunkType != null && chunkType == StringTable.Lookup(1354098521))
            {
                // This chunk must hold exactly 9 bytes: two 4-byte counts and a 1-byte unit, which
                // is read and ignored.
                if (length != 9)
                {
                    throw new FormatException(StringTable.Lookup(1354098508));
                }

                uint pixelsPerUnitX = BinaryHelper.ReadBigEndianUInt32(reader);
                uint pixelsPerUnitY = BinaryHelper.ReadBigEndianUInt32(reader);
                reader.ReadByte();
                // Multiplying by 0.0254 turns a per-metre count into a per-inch one, so 3780 gives
                // about 96.
                dpiX = pixelsPerUnitX * 0.0254;
                dpiY = pixelsPerUnitY * 0.0254;
            }
            else
            {
                stream.Position += length;
            }

            BinaryHelper.ReadBigEndianUInt32(reader);
        }

        var info = new ReadingSet();
        info.SetWidth(width);
        info.SetHeight(height);
        info.SetScale(dpiX);
        info.SetOffset(dpiY);
        info.SetDepth(bitDepth);
        return info;
    }

    public ArgbColor[,] Decode(byte[] bytes)
    {
        var reader = new BinaryReader(new MemoryStream(bytes));

        byte[] signature = reader.ReadBytes(8);
        if (signature[0] != 137 || signature[1] != 80 || signature[2] != 78 || signature[3] != 71
            || signature[4] != 13 || signature[5] != 10 || signature[6] != 26 || signature[7] != 10)
        {
            throw new FormatException(StringTable.Lookup(1354098478));
        }

        // The header chunk must be 13 bytes long, the total of the fields read below: 4 + 4 + 1 +
        // 1 + 1 + 1 + 1.
        if (BinaryHelper.ReadBigEndianUInt32(reader) != 13u)
        {
            throw new FormatException(StringTable.Lookup(1354098455));
        }

        if (BinaryHelper.ReadString(reader, 4, null) != StringTable.Lookup(1354097915))
        {
            throw new FormatException(StringTable.Lookup(1354097902));
        }

        int width = (int)BinaryHelper.ReadBigEndianUInt32(reader);
        int height = (int)BinaryHelper.ReadBigEndianUInt32(reader);
        byte bitDepth = reader.ReadByte();
        var colorType = (ColorType)reader.ReadByte();
        var compressionMethod = (CompressionMethod)reader.ReadByte();
        var filterMethod = (FilterMethod)reader.ReadByte();
        var interlaceMethod = (InterlaceMethod)reader.ReadByte();
        BinaryHelper.ReadBigEndianUInt32(reader);

        // Sizes are read as unsigned and cast to int, so values above int.MaxValue come out
        // negative and are rejected here along with zero.
        if (width <= 0 || height <= 0)
        {
            throw new FormatException();
        }

        // Accepting only 8-bit samples with alpha fixes four bytes per pixel for the row
        // arithmetic below.
        if (bitDepth != 8)
        {
            throw new NotSupportedException();
        }

        if (colorType != ColorType.TrueColorWithAlpha)
        {
            throw new NotSupportedException();
        }

        if (compressionMethod != CompressionMethod.Deflate)
        {
            throw new NotSupportedException();
        }

        if (filterMethod != FilterMethod.Adaptive)
        {
            throw new NotSupportedException();
        }

        if (interlaceMethod != InterlaceMethod.None)
        {
            throw new NotSupportedException();
        }

        var imageData = new MemoryStream();
        var compressedData = new MemoryStream();
        while (true)
        {
            int length = ReadChunkLength(reader);
            string chunkType = BinaryHelper.ReadString(reader, 4, null);
            if (chunkType == StringTable.Lookup(1354098534))
            {
                break;
            }

            // A chunk of this type makes the image unsupported.
            if (chunkType != null && chunkType == StringTable.Lookup(1354097876))
            {
                throw new NotSupportedException();
            }

            if (chunkType != null && chunkType == StringTable.Lookup(1354097871))
            {
                // The data chunks together hold one zlib stream, inflated once all are read.
                compressedData.Write(reader.ReadBytes(length), 0, length);
            }
            else
            {
                reader.ReadBytes(length);
            }

            // Consumes the chunk's trailing 4-byte CRC.
            BinaryHelper.ReadBigEndianUInt32(reader);
        }

        // The two zlib header bytes and the trailing 4-byte Adler-32 take 6 bytes.
        if (compressedData.Length < 6)
        {
            throw new FormatException();
        }

        compressedData.Position = 0L;
        var dataReader = new BinaryReader(compressedData);
        dataReader.ReadByte();
        dataReader.ReadByte();
        // The compressed payload is everything between the two header bytes and the final four
        // checksum bytes, and the checksum is computed over the inflated bytes.
        byte[] compressed = dataReader.ReadBytes((int)compressedData.Length - 6);
        uint checksum = BinaryHelper.ReadBigEndianUInt32(dataReader);
        byte[] decompressed = Decompress(compressed);
        if (ChecksumHelper.Adler32(decompressed) != checksum)
        {
            throw new FormatException(StringTable.Lookup(1354097858));
        }

        imageData.Write(decompressed, 0, decompressed.Length);

        // Each row is one filter byte plus four bytes per pixel, so width 2 and height 3 need 3 *
        // (1 + 8) = 27 bytes. Working in long keeps large sizes from overflowing int.
        long expectedLength = height * (1L + 4L * width);
        if (imageData.Length != expectedLength)
        {
            throw new InvalidOperationException();
        }

        var pixels = new ArgbColor[width, height];
        imageData.Position = 0L;
        // Starts as zeros, so the first row decoded sees b and c as 0.
        var previous = new byte[4 * width];
        // Rows are filled from y = height - 1 downward, so the first row in the data lands at y =
        // height - 1.
        for (int y = height - 1; y >= 0; y--)
        {
            // Each row's filter byte says how its bytes were predicted from the pixel to the left
            // (a), the one above (b) and the one above-left (c); the prediction is added back.
            int filterType = imageData.ReadByte();
            var row = new byte[4 * width];
            imageData.Read(row, 0, row.Length);
            // Bytes are restored in place from left to right, so a is the already restored byte
            // four positions back, the same channel of the pixel to the left. Filter 0 or any
            // unlisted type leaves the row unchanged.
            for (int i = 0; i < row.Length; i++)
            {
                int a = i >= 4 ? row[i - 4] : 0;
                int b = previous[i];
                int c = i >= 4 ? previous[i - 4] : 0;
                switch (filterType)
                {
                    case 1:
                        row[i] = (byte)(row[i] + a);
                        break;
                    case 2:
                        row[i] = (byte)(row[i] + b);
                        break;
                    case 3:
                        // Integer division floors the average: a = 3 and b = 4 add 3.
                        row[i] = (byte)(row[i] + (a + b) / 2);
                        break;
                    case 4:
                        // pa, pb and pc are the distances from the estimate a + b - c to a, b and
                        // c, and the nearest wins, with ties going to a, then b. With a = 10, b =
                        // 20 and c = 15, pa = pb = 5 and pc = 0, so c is added.
                        int pa = Math.Abs(b - c);
                        int pb = Math.Abs(a - c);
                        int pc = Math.Abs(a + b - 2 * c);
                        row[i] = (byte)(row[i] + (pa <= pb && pa <= pc ? a : pb <= pc ? b : c));
                        break;
                }
            }

            for (int x = 0; x < width; x++)
            {
                // Samples arrive in red, green, blue, alpha order.
                byte red = row[4 * x];
                byte green = row[4 * x + 1];
                byte blue = row[4 * x + 2];
                byte alpha = row[4 * x + 3];
                pixels[x, y] = ArgbColor.FromArgb(alpha, red, green, blue);
            }

            // The restored row becomes the reference for the next one.
            previous = row;
        }

        // Every inflated byte must have been used by the rows.
        if (imageData.Position != imageData.Length)
        {
            throw new InvalidOperationException();
        }

        return pixels;
    }

    private static byte[] Decompress(byte[] data)
    {
        return Inflater.Inflate(data);
    }

    /// <summary>
    /// The length is read unsigned, so lengths of 2^31 or more turn negative and fail, as does any
    /// length that runs past the end of the buffer.
    /// </summary>
    private static int ReadChunkLength(BinaryReader reader)
    {
        int length = (int)BinaryHelper.ReadBigEndianUInt32(reader);
        if (length < 0 || length > reader.BaseStream.Length - reader.BaseStream.Position)
        {
            throw new FormatException();
        }

        return length;
    }
}
