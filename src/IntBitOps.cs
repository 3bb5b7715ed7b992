internal static class IntBitOps
{
	public static int ExtractLowByte(this int number)
	{
		return number & 0xFF;
	}

	public static int ReplaceLowByte(this int number, int value)
	{
		// Keeps the upper three bytes of the original, so 0x12345678
		// with 0xAB gives 0x123456AB.
		return (int)((number & 0xFFFFFF00L) + (value & 0xFF));
	}

	public static int ExtractByte2(this int number)
	{
		return (number >> 16) & 0xFF;
	}

	public static int ReplaceByte2(this int number, int value)
	{
		// The other three bytes survive alongside the shifted value, and the value is masked, so
		// bits above 0xFF are dropped.
		return (int)((number & 0xFF00FFFFL) + ((value & 0xFF) << 16));
	}

	public static int ExtractLowWord(this int number)
	{
		return number & 0xFFFF;
	}

	public static int ExtractHighWord(this int number)
	{
		return (number >> 16) & 0xFFFF;
	}

	public static int ReplaceLowWord(this int number, int value)
	{
		// Widened to long so the high-half mask does not depend on the sign bit.
		return (int)((number & 0xFFFF0000L) + (value & 0xFFFF));
	}

	public static int ReplaceHighWord(this int number, int value)
	{
		return (number & 0xFFFF) + (value << 16);
	}

	/// <summary>
	/// Subtraction clamped at zero, so 3 with 5 gives 0 instead of -2.
	/// </summary>
	public static int DifferenceOrZero(this int number, int other)
	{
		if (other <= number)
		{
			return number - other;
		}
		return 0;
	}

	public static bool IntersectsMask(this int number, int other)
	{
		return (number & other) != 0;
	}

	public static int ExtractHighByte(this int number)
	{
		// The top byte stays in place, not shifted down, so 0x12345678 gives 0x12000000.
		return (int)(number & 0xFF000000L);
	}

	public static int ExtractByte2InPlace(this int number)
	{
		return number & 0xFF0000;
	}

	public static int ExtractByte1InPlace(this int number)
	{
		return number & 0xFF00;
	}

	public static int ExtractLowByteRaw(this int number)
	{
		return number & 0xFF;
	}
}
