using System;

/// <summary>
/// This attribute can only be placed on properties.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
internal sealed class EnabledAttribute : Attribute
{
	private bool isEnabled;

	public EnabledAttribute(bool enabled)
	{
		IsEnabled = enabled;
	}

	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}
}

internal static class PresetPalettes
{
	private static ColorMap2 firstPalette;

	private static ColorMap2 secondPalette;

	private static ColorMap2 thirdPalette;

	/// <summary>
	/// The defaults are built once, on first use of the class. The first default is a 31-step
	/// blue-white-red map; the other two use 64 steps.
	/// </summary>
	static PresetPalettes()
	{
		SetFirstPalette(BuildSecondPalette(31));

		SetSecondPalette(BuildRgbPalette(64));

		SetThirdPalette(BuildDivergingPalette(64));
	}

	public static ColorMap2 FirstPalette()
	{
		return firstPalette;
	}

	private static void SetFirstPalette(ColorMap2 palette)
	{
		firstPalette = palette;
	}

	public static ColorMap2 SecondPalette()
	{
		return secondPalette;
	}

	private static void SetSecondPalette(ColorMap2 palette)
	{
		secondPalette = palette;
	}

	public static ColorMap2 ThirdPalette()
	{
		return thirdPalette;
	}

	private static void SetThirdPalette(ColorMap2 palette)
	{
		thirdPalette = palette;
	}

	public static ColorMap2 BuildFirstPalette(int count)
	{
		return ColorMap2.CreateRamp(count, new ArgbColor[] { NamedColors.Black, NamedColors.White, NamedColors.Red });
	}

	public static ColorMap2 BuildSecondPalette(int count)
	{
		return ColorMap2.CreateRamp(count, new ArgbColor[] { NamedColors.Blue, NamedColors.White, NamedColors.Red });
	}

	public static ColorMap2 BuildThirdPalette(int count)
	{
		return ColorMap2.CreateRamp(count, new ArgbColor[] { NamedColors.Cyan, NamedColors.Magenta });
	}

	public static ColorMap2 BuildWarmPalette(int count)
	{
		return ColorMap2.CreateRamp(count, new ArgbColor[] { NamedColors.Black, NamedColors.White });
	}

	public static ColorMap2 BuildRgbPalette(int count)
	{
		return ColorMap2.CreateRamp(count, new ArgbColor[] { NamedColors.Black, ArgbColor.FromRgb(127, 0, 0), ArgbColor.FromRgb(255, 127, 0), ArgbColor.FromRgb(255, 255, 127), NamedColors.White });
	}

	public static ColorMap2 BuildDivergingPalette(int count)
	{
		// The list begins and ends with red, so the map wraps around smoothly.
		return ColorMap2.CreateRamp(count, new ArgbColor[] { NamedColors.Red, NamedColors.Yellow, NamedColors.Green, NamedColors.Cyan, NamedColors.Blue, NamedColors.Magenta, NamedColors.Red });
	}

	public static ColorMap2 BuildReversedDivergingPalette(int count)
	{
		return ColorMap2.CreateRamp(count, new ArgbColor[] { NamedColors.Magenta, NamedColors.Blue, NamedColors.Cyan, NamedColors.Green, NamedColors.Yellow, NamedColors.Red });
	}

	public static ColorMap2 BuildSparsePalette(int count)
	{
		return ColorMap2.CreateRamp(count, new ArgbColor[] { NamedColors.DarkBlue, NamedColors.Cyan, NamedColors.Yellow, NamedColors.Orange, NamedColors.DarkRed });
	}

	public static ColorMap2 BuildLongPalette(int count)
	{
		return ColorMap2.CreateRamp(count, new ArgbColor[] { NamedColors.Violet, NamedColors.Indigo, NamedColors.Blue, NamedColors.Green, NamedColors.Yellow, NamedColors.Orange, NamedColors.Red });
	}
}
