/*
 * Parses text into a long using the member's configured NumberStyles (or NumberStyles.Integer when
 * none is set) and its configured culture; if parsing fails, it defers to the base converter.
 */
using System.Globalization;

internal sealed class LongStringConverter : BaseConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        NumberStyles? configuredStyles = memberMap.GetOptions().NumberStyles();
        NumberStyles styles = configuredStyles ?? NumberStyles.Integer;
        long value;
        if (long.TryParse(text, styles, memberMap.GetOptions().Culture(), out value))
        {
            return value;
        }
        return base.ConvertFromString(text, context, memberMap);
    }
}
