/// <summary>
/// Holds three shared palettes. The setters are private and never called here, so the getters
/// return null unless set elsewhere.
/// </summary>
internal static class ColorPalettes
{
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
