/// <summary>
/// Splits a 64-bit value into two 32-bit halves, or rebuilds it with one half replaced. The getters
/// cast through int, so a half with its top bit set comes back negative.
/// </summary>
internal static class LongWordExtensions
{
	public static long LowWord(this long value)
	{
		return (int)(value & uint.MaxValue);
	}

	public static long HighWord(this long value)
	{
		return (int)((value >> 32) & uint.MaxValue);
	}

	public static long WithLowWord(this long value, int lowWord)
	{
		return (value & ~(long)uint.MaxValue) | (lowWord & uint.MaxValue);
	}

	public static long WithHighWord(this long value, int highWord)
	{
		return ((long)highWord << 32) | (value & uint.MaxValue);
	}
}
