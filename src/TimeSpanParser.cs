using System;
using System.Globalization;

/// <summary>
/// Converts text into a <see cref="TimeSpan"/> using the formats and culture of a member map
/// </summary>
internal sealed class TimeSpanParser : BaseConverter
{
    public override object ParseValue(string text, Context context, MemberMap memberMap)
    {
        IFormatProvider formatProvider = memberMap.GetOptions().GetFormatProvider();
        TimeSpanStyles styles = memberMap.GetOptions().GetTimeSpanStyles().GetValueOrDefault();
        TimeSpan result;

        // When formats are set, only exact parsing is tried; if it fails, free-form parsing is
        // skipped and the base converter decides.
        if (memberMap.GetOptions().GetFormats() != null
            && TimeSpan.TryParseExact(text, memberMap.GetOptions().GetFormats(), formatProvider, styles, out result))
        {
            return result;
        }

        // Without formats the styles are not used, because TimeSpan.TryParse takes no styles
        // argument.
        if (memberMap.GetOptions().GetFormats() == null && TimeSpan.TryParse(text, formatProvider, out result))
        {
            return result;
        }

        return base.ParseValue(text, context, memberMap);
    }
}
