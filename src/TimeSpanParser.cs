/*
 * Parses a TimeSpan with the member map's culture: when Aliases is set, only an exact parse
 * against those formats is tried, otherwise a general parse, and any failure is passed to the base
 * converter.
 */
using System;
using System.Globalization;

/// <summary>
/// Converts text into a <see cref="TimeSpan"/> using the formats and culture of a member map
/// </summary>
internal sealed class TimeSpanParser : BaseConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        IFormatProvider formatProvider = memberMap.GetOptions().Culture();
        // Unset styles fall back to TimeSpanStyles.None.
        TimeSpanStyles styles = memberMap.GetOptions().TimeSpanStyles().GetValueOrDefault();
        TimeSpan result;

        if (memberMap.GetOptions().Aliases() != null
            && TimeSpan.TryParseExact(text, memberMap.GetOptions().Aliases(), formatProvider, styles, out result))
        {
            return result;
        }

        if (memberMap.GetOptions().Aliases() == null && TimeSpan.TryParse(text, formatProvider, out result))
        {
            return result;
        }

        return base.ConvertFromString(text, context, memberMap);
    }
}
