/*
 * Wraps an encoded image byte array, detecting its format from the leading bytes and reading
 * width, height, bit depth and resolution when it is constructed. Images can also be built from a
 * pixel grid, or from a palette plus an index grid, by encoding through a format-specific codec
 * and then parsing the result. In those cases the reported metadata comes from the encoded bytes.
 * Pixels are decoded from the stored bytes on request unless they were supplied at creation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class ImageFile
{
    #region Fields

    private readonly byte[] data;

	private ArgbColor[,] pixels;

	private ImageFormat format;

	private int width;

	private int height;

	private int bitDepth;

	private double dpiX;

	private double dpiY;

	#endregion Fields

	#region Properties

	public ImageFormat GetFormat() => this.format;
	private void SetFormat(ImageFormat value) => this.format = value;

	public int GetWidth() => this.width;
	private void SetWidth(int value) => this.width = value;

	public int GetHeight() => this.height;
	private void SetHeight(int value) => this.height = value;

	public int GetBitDepth() => this.bitDepth;
	private void SetBitDepth(int value) => this.bitDepth = value;

	public double GetDpiX() => this.dpiX;
	private void SetDpiX(double value) => this.dpiX = value;

	public double GetDpiY() => this.dpiY;
	private void SetDpiY(double value) => this.dpiY = value;

    #endregion Properties

    #region Constructors

    public ImageFile(byte[] sourceBytes)
	{
		// The array is kept by reference, and GetSourceBytes returns this same array.
		data = sourceBytes;
		this.SetFormat(DetectFormat(sourceBytes));
		// ReadInfo depends on the format set just above, and any format other than Bmp or Png
		// makes construction throw from CreateReader.
		ReadInfo();
	}

	#endregion Constructors

	#region Methods

	public static ImageFile Encode(byte[,] indices, ArgbColor[] palette, ImageFormat format, CodecOptions options)
	{
		ImageFile image = new ImageFile(CreateCodec(format, options).ToPaletteBitmapBytes(indices, palette));
		return image;
	}

	public static ImageFile FromPixels(ArgbColor[,] colors, ImageFormat format, CodecOptions options)
	{
		// The initializer runs after the constructor, so metadata comes from the encoded bytes
		// while GetPixels returns the caller's own array without decoding.
		ImageFile image = new ImageFile(CreateCodec(format, options).ToBitmapBytes(colors))
		{
			pixels = colors
		};
		return image;
	}

	public byte[] GetSourceBytes()
	{
		return this.data;
	}

	public ArgbColor[,] GetPixels()
	{
		if (this.pixels != null)
		{
			return this.pixels;
		}
		// Decoded pixels are not cached, so each call on an image without supplied pixels decodes
		// the bytes again.
		return CreateReader(this.GetFormat()).Decode(this.data);
	}

	private static ImageReaderBase CreateReader(ImageFormat format)
	{
		switch (format)
		{
		case ImageFormat.Bmp:
			return new ImageInfoReader();
		case ImageFormat.Png:
			return new PngImageReader();
		default:
			throw new InvalidOperationException(StringTable.Lookup(1354102786));
		}
	}

	private static ImageCodec CreateCodec(ImageFormat format, CodecOptions options)
	{
		switch (format)
		{
		case ImageFormat.Bmp:
			// Missing options fall back to the format's defaults, and options of another format's
			// type are rejected.
			if (options == null)
			{
				options = new BmpOptions();
			}
			if (!(options is BmpOptions))
			{
				throw new ArgumentException(StringTable.Lookup(1354103267));
			}
			return new BmpCodec((BmpOptions)options);
		case ImageFormat.Png:
			if (options == null)
			{
				options = new PngOptions();
			}
			if (!(options is PngOptions))
			{
				throw new ArgumentException(StringTable.Lookup(1354103267));
			}
			return new ChecksumHelper((PngOptions)options);
		default:
			throw new InvalidOperationException(StringTable.Lookup(1354102786));
		}
	}

	private static ImageFormat DetectFormat(byte[] bytes)
	{
		// Each length check keeps the indexing in range, so short or empty input falls through to
		// Unknown. A Jpeg result still makes CreateReader throw.
		if (bytes.Length >= 2 && bytes[0] == byte.MaxValue && bytes[1] == 216)
		{
			return ImageFormat.Jpeg;
		}
		if (bytes.Length >= 2 && bytes[0] == 66 && bytes[1] == 77)
		{
			return ImageFormat.Bmp;
		}
		if (bytes.Length >= 4 && bytes[0] == 137 && bytes[1] == 80 && bytes[2] == 78 && bytes[3] == 71)
		{
			return ImageFormat.Png;
		}
		return ImageFormat.Unknown;
	}

	private static byte[] ReadAllBytes(Stream stream)
	{
		using (MemoryStream buffer = new MemoryStream())
		{
			stream.CopyTo(buffer);
			return buffer.ToArray();
		}
	}

	private void ReadInfo()
	{
		ReadingSet info = CreateReader(this.GetFormat()).GetImageInfo(data);
		// When no info is returned, the dimensions, bit depth and resolution stay at zero.
		if (info != null)
		{
			this.SetWidth(info.GetWidth());
			SetHeight(info.GetHeight());
			SetBitDepth(info.GetDepth());
			this.SetDpiX(info.GetScale());
			SetDpiY(info.GetOffset());
		}
	}

	#endregion Methods
}
