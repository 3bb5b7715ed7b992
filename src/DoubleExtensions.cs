/// <summary>
/// Double helpers: Clamp bounds a value to [min, max] and returns min for NaN; RoundHalfUp rounds
/// halves away from zero, so -2.5 becomes -3.
/// </summary>
internal static class DoubleExtensions
{
	public static double Clamp(this double value, double min, double max)
	{
		if (value >= min)
		{
			if (value > max)
			{
				value = max;
			}
		}
		else
		{
			value = min;
		}
		return value;
	}

	public static int RoundHalfUp(this double value)
	{
		double num = value;
		if (num < 0.0)
		{
			double num2 = num - 0.5;
			return (int)num2;
		}
		double num3 = value;
		return (int)(num3 + 0.5);
	}
}
