/// <summary>
/// Holds the three standard PDF font families, Helvetica, Times and Courier, each with its
/// regular, bold, italic and bold italic font, filled when the class is first used.
/// </summary>
internal static class ColorPalettes
{
	static ColorPalettes()
	{
		SetPrimaryPalette(CreateFamily(
			CreateFont("Helvetica", HelveticaWidths, 718, -207),
			CreateFont("Helvetica-Bold", HelveticaBoldWidths, 718, -207),
			CreateFont("Helvetica-Oblique", HelveticaWidths, 718, -207),
			CreateFont("Helvetica-BoldOblique", HelveticaBoldWidths, 718, -207)));
		SetSecondaryPalette(CreateFamily(
			CreateFont("Times-Roman", TimesWidths, 683, -217),
			CreateFont("Times-Bold", TimesBoldWidths, 683, -217),
			CreateFont("Times-Italic", TimesItalicWidths, 683, -217),
			CreateFont("Times-BoldItalic", TimesBoldItalicWidths, 683, -217)));
		int[] courierWidths = new int[95];
		for (int i = 0; i < courierWidths.Length; i++)
		{
			courierWidths[i] = 600;
		}
		SetTertiaryPalette(CreateFamily(
			CreateFont("Courier", courierWidths, 629, -157),
			CreateFont("Courier-Bold", courierWidths, 629, -157),
			CreateFont("Courier-Oblique", courierWidths, 629, -157),
			CreateFont("Courier-BoldOblique", courierWidths, 629, -157)));
	}

	// Select(bold, italic) picks the secondary for bold, the tertiary for italic and the fallback
	// for both.
	private static ItemSelector CreateFamily(FontMetrics2 regular, FontMetrics2 bold, FontMetrics2 italic, FontMetrics2 boldItalic)
	{
		ItemSelector family = new ItemSelector();
		family.SetPrimary(regular);
		family.SetSecondary(bold);
		family.SetTertiary(italic);
		family.SetFallback(boldItalic);
		return family;
	}

	/// <summary>
	/// A standard font: its name and the widths of character codes 32 to 126, in thousandths of
	/// the font size. PdfDocument.DrawText lowers the baseline by CapHeight and MeasureText takes
	/// Ascender less CapHeight as the line height, so CapHeight holds the font's descent.
	/// </summary>
	private static FontMetrics2 CreateFont(string name, int[] widths, int ascender, int descent)
	{
		FontMetrics2 font = new FontMetrics2();
		font.SetFontName(name);
		font.SetFirstChar(32);
		font.SetWidths(widths);
		font.SetAscender(ascender);
		font.SetCapHeight(descent);
		return font;
	}

	private static readonly int[] HelveticaWidths =
	{
		278, 278, 355, 556, 556, 889, 667, 191, 333, 333, 389, 584, 278, 333, 278, 278,
		556, 556, 556, 556, 556, 556, 556, 556, 556, 556, 278, 278, 584, 584, 584, 556,
		1015, 667, 667, 722, 722, 667, 611, 778, 722, 278, 500, 667, 556, 833, 722, 778,
		667, 778, 722, 667, 611, 722, 667, 944, 667, 667, 611, 278, 278, 278, 469, 556,
		333, 556, 556, 500, 556, 556, 278, 556, 556, 222, 222, 500, 222, 833, 556, 556,
		556, 556, 333, 500, 278, 556, 500, 722, 500, 500, 500, 334, 260, 334, 584
	};

	private static readonly int[] HelveticaBoldWidths =
	{
		278, 333, 474, 556, 556, 889, 722, 238, 333, 333, 389, 584, 278, 333, 278, 278,
		556, 556, 556, 556, 556, 556, 556, 556, 556, 556, 333, 333, 584, 584, 584, 611,
		975, 722, 722, 722, 722, 667, 611, 778, 722, 278, 556, 722, 611, 833, 722, 778,
		667, 778, 722, 667, 611, 722, 667, 944, 667, 667, 611, 333, 278, 333, 584, 556,
		333, 556, 611, 556, 611, 556, 333, 611, 611, 278, 278, 556, 278, 889, 611, 611,
		611, 611, 389, 556, 333, 611, 556, 778, 556, 556, 500, 389, 280, 389, 584
	};

	private static readonly int[] TimesWidths =
	{
		250, 333, 408, 500, 500, 833, 778, 180, 333, 333, 500, 564, 250, 333, 250, 278,
		500, 500, 500, 500, 500, 500, 500, 500, 500, 500, 278, 278, 564, 564, 564, 444,
		921, 722, 667, 667, 722, 611, 556, 722, 722, 333, 389, 722, 611, 889, 722, 722,
		556, 722, 667, 556, 611, 722, 722, 944, 722, 722, 611, 333, 278, 333, 469, 500,
		333, 444, 500, 444, 500, 444, 333, 500, 500, 278, 278, 500, 278, 778, 500, 500,
		500, 500, 333, 389, 278, 500, 500, 722, 500, 500, 444, 480, 200, 480, 541
	};

	private static readonly int[] TimesBoldWidths =
	{
		250, 333, 555, 500, 500, 1000, 833, 278, 333, 333, 500, 570, 250, 333, 250, 278,
		500, 500, 500, 500, 500, 500, 500, 500, 500, 500, 333, 333, 570, 570, 570, 500,
		930, 722, 667, 722, 722, 667, 611, 778, 778, 389, 500, 778, 667, 944, 722, 778,
		611, 778, 722, 556, 667, 722, 722, 1000, 722, 722, 667, 333, 278, 333, 581, 500,
		333, 500, 556, 444, 556, 444, 333, 500, 556, 278, 333, 556, 278, 833, 556, 500,
		556, 556, 444, 389, 333, 556, 500, 722, 500, 500, 444, 394, 220, 394, 520
	};

	private static readonly int[] TimesItalicWidths =
	{
		250, 333, 420, 500, 500, 833, 778, 214, 333, 333, 500, 675, 250, 333, 250, 278,
		500, 500, 500, 500, 500, 500, 500, 500, 500, 500, 333, 333, 675, 675, 675, 500,
		920, 611, 611, 667, 722, 611, 611, 722, 722, 333, 444, 667, 556, 833, 667, 722,
		611, 722, 611, 500, 556, 722, 611, 833, 611, 556, 556, 389, 278, 389, 422, 500,
		333, 500, 500, 444, 500, 444, 278, 500, 500, 278, 278, 444, 278, 722, 500, 500,
		500, 500, 389, 389, 278, 500, 444, 667, 444, 444, 389, 400, 275, 400, 541
	};

	private static readonly int[] TimesBoldItalicWidths =
	{
		250, 389, 555, 500, 500, 833, 778, 278, 333, 333, 500, 570, 250, 333, 250, 278,
		500, 500, 500, 500, 500, 500, 500, 500, 500, 500, 333, 333, 570, 570, 570, 500,
		832, 667, 667, 667, 722, 667, 667, 722, 778, 389, 500, 667, 611, 889, 722, 722,
		611, 722, 667, 556, 611, 722, 667, 889, 667, 611, 611, 333, 278, 333, 570, 500,
		333, 500, 500, 444, 500, 444, 333, 500, 556, 278, 278, 500, 278, 778, 556, 500,
		500, 500, 389, 389, 278, 556, 444, 667, 500, 444, 389, 348, 220, 348, 570
	};

	public static ItemSelector GetPrimaryPalette()
	{
		return ColorPalettes.primaryPalette;
	}

	private static void SetPrimaryPalette(ItemSelector value)
	{
		ColorPalettes.primaryPalette = value;
	}

	public static ItemSelector GetSecondaryPalette()
	{
		return ColorPalettes.secondaryPalette;
	}

	private static void SetSecondaryPalette(ItemSelector value)
	{
		ColorPalettes.secondaryPalette = value;
	}

	public static ItemSelector GetTertiaryPalette()
	{
		return ColorPalettes.tertiaryPalette;
	}

	private static void SetTertiaryPalette(ItemSelector value)
	{
		ColorPalettes.tertiaryPalette = value;
	}

	private static ItemSelector primaryPalette;

	private static ItemSelector secondaryPalette;

	private static ItemSelector tertiaryPalette;
}
