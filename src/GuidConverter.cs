using System;

internal sealed class GuidConverter : BaseConverter
{
	public override object __n7c63e75336e51cf9e6cd47b6(string value, Context context, MemberMap map)
	{
		// A null value falls back to the base converter. Text that does not parse as a Guid throws
		// FormatException.
		if (value != null)
		{
			return new Guid(value);
		}
		return base.__n7c63e75336e51cf9e6cd47b6(value, context, map);
	}
}
