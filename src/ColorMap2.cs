/*
 * Holds an ordered list of colour stops and builds evenly spaced gradients from a few key colours.
 * CreateRamp interpolates between neighbouring key colours, and Reversed returns a new map with
 * the stops in the opposite order.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ColorMap2
{
	private IList<ArgbColor> stops;

	public ColorMap2()
	{
		this.SetStops(new List<ArgbColor>());
	}

	public ColorMap2(params ArgbColor[] colors)
	{
		this.SetStops(new List<ArgbColor>(colors));
	}

	public ColorMap2(IEnumerable<ArgbColor> colors)
	{
		this.SetStops(new List<ArgbColor>(colors));
	}

	public IList<ArgbColor> GetStops()
	{
		return this.stops;
	}

	public void SetStops(IList<ArgbColor> value)
	{
		this.stops = value;
	}

	public static ColorMap2 CreateRamp(int count, ArgbColor[] colors)
	{
		if (colors == null || colors.Length == 0 || count < 1)
		{
			return new ColorMap2(new ArgbColor[0]);
		}
		ArgbColor[] array = new ArgbColor[count];
		// This is the step in ramp position between samples. A single sample gets step 0, so it
		// takes the first key colour.
		double num = (count == 1) ? 0.0 : (1.0 / (count - 1));
		for (int i = 0; i < count; i++)
		{
			// Example: count 5 and 3 key colours give step 0.25. For i=3, the position is 1.5,
			// which blends colors[1] into colors[2] at fraction 0.5. For i=4, the position is 2.0,
			// and the next index is clamped to 2.
			double num2 = i * num * (colors.Length - 1);
			int num3 = (int)num2;
			int value = (num3 + 1 < colors.Length) ? (num3 + 1) : num3;
			array[i] = ArgbColor.Blend(colors[num3], colors[value], num2 - num3);
		}
		return new ColorMap2(array);
	}

	public ColorMap2 Reversed()
	{
		// The enumerable constructor copies the reversed sequence into a new list, so this map's
		// stops stay unchanged.
		return new ColorMap2(this.GetStops().Reverse<ArgbColor>());
	}
}
