/*
 * Stores font metrics in units of 1/1000 of the font size and measures text with them. Widths
 * holds per-character advances starting at FirstChar. MeasureText combines these advances with the
 * ascender and cap height to estimate the size of a text block.
 */
using System;
using System.Text.RegularExpressions;

internal sealed class FontMetrics2
{
	private FontDescriptor descriptor;

	private string fontName;

	private FontEncoding encoding;

	private int firstChar;

	private int[] widths;

	private int ascender;

	private int descender;

	private int capHeight;

	private int stemV;

	private int[] missingWidths;

	private int flags;

	private int italicAngle;

	private int xMin;

	private string baseFont;

	/// <summary>
	/// Defaults are first character 0 and WinAnsiEncoding; widths stay null until SetWidths is
	/// called.
	/// </summary>
	public FontMetrics2()
	{
		SetFirstChar(0);
		SetEncoding(FontEncoding.WinAnsiEncoding);
	}

	public FontDescriptor GetDescriptor()
	{
		return descriptor;
	}

	public void SetDescriptor(FontDescriptor value)
	{
		descriptor = value;
	}

	public string GetFontName()
	{
		return fontName;
	}

	public void SetFontName(string value)
	{
		fontName = value;
	}

	public FontEncoding GetEncoding()
	{
		return encoding;
	}

	public void SetEncoding(FontEncoding value)
	{
		encoding = value;
	}

	public int GetFirstChar()
	{
		return firstChar;
	}

	public void SetFirstChar(int value)
	{
		firstChar = value;
	}

	public int[] GetWidths()
	{
		return widths;
	}

	public void SetWidths(int[] value)
	{
		widths = value;
	}

	public int GetAscender()
	{
		return ascender;
	}

	public void SetAscender(int value)
	{
		ascender = value;
	}

	public int GetDescender()
	{
		return descender;
	}

	public void SetDescender(int value)
	{
		descender = value;
	}

	public int GetCapHeight()
	{
		return capHeight;
	}

	public void SetCapHeight(int value)
	{
		capHeight = value;
	}

	public int GetStemV()
	{
		return stemV;
	}

	public void SetStemV(int value)
	{
		stemV = value;
	}

	public int[] GetMissingWidths()
	{
		return missingWidths;
	}

	public void SetMissingWidths(int[] value)
	{
		missingWidths = value;
	}

	public int GetFlags()
	{
		return flags;
	}

	public void SetFlags(int value)
	{
		flags = value;
	}

	public int GetItalicAngle()
	{
		return italicAngle;
	}

	public void SetItalicAngle(int value)
	{
		italicAngle = value;
	}

	public int GetXMin()
	{
		return xMin;
	}

	public void SetXMin(int value)
	{
		xMin = value;
	}

	public string GetBaseFont()
	{
		return baseFont;
	}

	public void SetBaseFont(string value)
	{
		baseFont = value;
	}

	public void MeasureText(string text, double fontSize, out double width, out double height)
	{
		// Splits on the pattern from the string table. Width comes from the widest piece and
		// height from the piece count; empty text still yields one empty piece, so width is 0 and
		// height counts one piece.
		string[] array = Regex.Split(text, StringTable.Lookup(1354043202));
		int lineCount = array.Length;
		int num2 = 0;
		int num4 = 0;
		while (num4 < array.Length)
		{
			string line = array[num4];
			int num5 = 0;
			int index = 0;
			while (index < line.Length)
			{
				char c = line[index];
				// Characters outside FirstChar to FirstChar + Widths.Length - 1 add no width;
				// Widths must be set once any piece contains a character.
				if (c >= GetFirstChar() && c < GetFirstChar() + GetWidths().Length)
				{
					num5 = num5 + GetWidths()[c - GetFirstChar()];
				}
				index++;
			}
			if (num5 > num2)
			{
				num2 = num5;
			}
			num4++;
		}
		// Scales by fontSize / 1000, so a piece summing 5000 units at size 12 gives width 60.
		width = num2 * fontSize / 1000.0;
		// Each piece adds Ascender - CapHeight; with 2 pieces, ascender 900, cap height 700 and
		// size 10, the height is 4.
		height = lineCount * (GetAscender() - GetCapHeight()) * fontSize / 1000.0;
	}
}
