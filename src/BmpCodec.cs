/*
 * Encodes in-memory pixel grids as complete BMP files in byte arrays, in either a 32-bit ARGB form
 * or an 8-bit palette-indexed form. Both public methods write the 14-byte file header themselves
 * and then share WriteBitmapInfoHeader for the 40-byte info header, with resolution taken from the
 * constructor's options.
 */
using System;
using System.IO;
using System.Linq;
using UnitsNet;
using UnitsNet.Units;

internal sealed class BmpCodec : ImageCodec
{
	private readonly BmpOptions options;

	public BmpCodec(BmpOptions options)
	{
		this.options = options;
	}

	public byte[] ToBitmapBytes(ArgbColor[,] pixels)
	{
		// Pixels are indexed [x, y], so dimension 0 is the width and dimension 1 is the height.
		int width = pixels.GetLength(0);
		int height = pixels.GetLength(1);
		// Each pixel takes 4 bytes in blue, green, red, alpha order, so 32-bit rows are always a
		// multiple of 4 bytes and need no padding.
		byte[] data = new byte[width * height * 4];
		int index = 0;
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				data[index++] = pixels[x, y].GetBlue();
				data[index++] = pixels[x, y].GetGreen();
				data[index++] = pixels[x, y].GetRed();
				data[index++] = pixels[x, y].GetAlpha();
			}
		}
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		// 54 is the 14-byte file header plus the 40-byte info header, so a 2x2 image gives 54 + 16
		// = 70 bytes.
		int fileSize = 54 + data.Length;
		binaryWriter.Write((byte)'B');
		binaryWriter.Write((byte)'M');
		binaryWriter.Write((uint)fileSize);
		binaryWriter.Write((ushort)0);
		binaryWriter.Write((ushort)0);
		binaryWriter.Write(54u);
		WriteBitmapInfoHeader(binaryWriter, width, height, 32, data.Length, options.HorizontalDpi, options.VerticalDpi, 0);
		binaryWriter.Write(data);
		return memoryStream.ToArray();
	}

	public byte[] ToPaletteBitmapBytes(byte[,] pixels, ArgbColor[] palette)
	{
		if (palette.Length == 0)
		{
			throw new ArgumentException(StringTable.Lookup(1354100869), StringTable.Lookup(1354100840));
		}
		if (palette.Length > 256)
		{
			throw new ArgumentException(StringTable.Lookup(1354100835), StringTable.Lookup(1354100793));
		}
		int width = pixels.GetLength(0);
		int height = pixels.GetLength(1);
		// Rows are padded to a 4-byte boundary: width 5 gives floor(71 / 32) * 4 = 8 bytes, so 3
		// zero bytes follow each row.
		int rowSize = (int)Math.Floor((8 * width + 31) / 32d) * 4;
		int imageSize = rowSize * height;
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		// Pixel data starts after both headers and the 4-byte palette entries, so 16 colors put it
		// at 54 + 64 = 118.
		int offset = 54 + 4 * palette.Length;
		int fileSize = offset + imageSize;
		binaryWriter.Write((byte)'B');
		binaryWriter.Write((byte)'M');
		binaryWriter.Write((uint)fileSize);
		binaryWriter.Write((ushort)0);
		binaryWriter.Write((ushort)0);
		binaryWriter.Write((uint)offset);
		WriteBitmapInfoHeader(binaryWriter, width, height, 8, imageSize, options.HorizontalDpi, options.VerticalDpi, palette.Length);
		foreach (ArgbColor color in palette)
		{
			binaryWriter.Write(color.GetBlue());
			binaryWriter.Write(color.GetGreen());
			binaryWriter.Write(color.GetRed());
			binaryWriter.Write(color.GetAlpha());
		}
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				binaryWriter.Write(pixels[x, y]);
			}
			for (int padding = width; padding < rowSize; padding++)
			{
				binaryWriter.Write((byte)0);
			}
		}
		return memoryStream.ToArray();
	}

	/// <summary>
	/// Writes one plane with no compression, and converts dots per inch to pixels per meter by
	/// dividing by 0.0254, so 96 dpi becomes 3779 after truncation; colorsUsed fills both the used
	/// and important color counts.
	/// </summary>
	private static void WriteBitmapInfoHeader(BinaryWriter writer, int width, int height, int bitsPerPixel, int imageSize, double dpiX, double dpiY, int colorsUsed)
	{
		writer.Write(40u);
		writer.Write((uint)width);
		writer.Write((uint)height);
		writer.Write((ushort)1);
		writer.Write((ushort)bitsPerPixel);
		writer.Write(0u);
		writer.Write((uint)imageSize);
		writer.Write((uint)(dpiX / 0.0254));
		writer.Write((uint)(dpiY / 0.0254));
		writer.Write((uint)colorsUsed);
		writer.Write((uint)colorsUsed);
	}
}
