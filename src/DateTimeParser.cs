/*
 * Parses a text field into a DateTime using the member's culture and styles. Null text is passed
 * to the base converter. Any non-empty alias list is used as the set of exact formats to match.
 */
using System;
using System.Globalization;

internal sealed class DateTimeParser : BaseConverter
{
	public override object ConvertFromString(string text, Context context, MemberMap memberMap)
	{
		if (text == null)
		{
			return base.ConvertFromString(null, context, memberMap);
		}
		// Uses the culture's DateTimeFormatInfo, or the culture itself when GetFormat returns
		// null.
		IFormatProvider provider = (IFormatProvider)memberMap.GetOptions().Culture().GetFormat(typeof(DateTimeFormatInfo)) ?? memberMap.GetOptions().Culture();
		DateTimeStyles styles = memberMap.GetOptions().DateTimeStyles().GetValueOrDefault();
		return memberMap.GetOptions().Aliases() == null || memberMap.GetOptions().Aliases().Length == 0
			? DateTime.Parse(text, provider, styles)
			: DateTime.ParseExact(text, memberMap.GetOptions().Aliases(), provider, styles);
	}
}
