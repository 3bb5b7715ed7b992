using System;
using System.Globalization;

internal sealed class DateTimeParser : BaseConverter
{
	/// <summary>
	/// A null text is handed to the base converter instead of being parsed here.
	/// </summary>
	public override object ParseDate(string text, Context context, MemberMap memberMap)
	{
		if (text == null)
		{
			return base.ParseDate(null, context, memberMap);
		}
		// Prefers the culture's DateTimeFormatInfo and falls back to the culture itself as the
		// provider.
		IFormatProvider provider = (IFormatProvider)memberMap.GetOptions().GetCulture().GetFormat(typeof(DateTimeFormatInfo)) ?? memberMap.GetOptions().GetCulture();
		DateTimeStyles styles = memberMap.GetOptions().GetDateTimeStyles().GetValueOrDefault();
		// Any non-empty format list switches to exact parsing, so text must match one of those
		// formats.
		return memberMap.GetOptions().GetFormats() == null || memberMap.GetOptions().GetFormats().Length == 0
			? DateTime.Parse(text, provider, styles)
			: DateTime.ParseExact(text, memberMap.GetOptions().GetFormats(), provider, styles);
	}
}
