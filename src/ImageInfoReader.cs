using System.IO;

/// <summary>
/// Reads size, resolution and colour depth from a bitmap file header.
/// </summary>
internal sealed class ImageInfoReader : ImageReaderBase
{
    public ReadingSet ReadInfo(byte[] data)
    {
        // Walks the fixed field layout of a BITMAPFILEHEADER followed by a BITMAPINFOHEADER and
        // keeps only size, depth and resolution; too short an array makes a read throw
        // EndOfStreamException.
        BinaryReader reader = new BinaryReader(new MemoryStream(data));
        reader.ReadBytes(2);
        reader.ReadUInt32();
        reader.ReadBytes(4);
        reader.ReadUInt32();
        reader.ReadUInt32();
        int width = reader.ReadInt32();
        // A negative height in this header means a top-down bitmap, and the sign is passed through
        // unchanged.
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
        // Multiplying pixels per metre by 0.0254 converts to pixels per inch; for example 3780
        // gives about 96.
        info.SetScale(horizontalPixelsPerMeter * 0.0254);
        info.SetOffset(verticalPixelsPerMeter * 0.0254);
        info.SetDepth((int)bitsPerPixel);
        return info;
    }
}
