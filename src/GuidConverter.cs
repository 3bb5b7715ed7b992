/*
 * Parses non-null text as a Guid; null text falls through to the base converter.
 */
using System;

internal sealed class GuidConverter : BaseConverter
{
	public override object ConvertFromString(string value, Context context, MemberMap map)
	{
		if (value != null)
		{
			return new Guid(value);
		}
		return base.ConvertFromString(value, context, map);
	}
}
