using System;
using System.Globalization;

/// <summary>
/// Reads a DateTimeOffset as DateTimeParser reads a DateTime: exactly in one of the member's
/// formats when it has any, else in any form its culture knows.
/// </summary>
internal sealed class DateTimeOffsetParser : BaseConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        if (text == null)
        {
            return base.ConvertFromString(null, context, memberMap);
        }
        IFormatProvider provider = (IFormatProvider)memberMap.GetOptions().Culture().GetFormat(typeof(DateTimeFormatInfo)) ?? memberMap.GetOptions().Culture();
        DateTimeStyles styles = memberMap.GetOptions().DateTimeStyles().GetValueOrDefault();
        return memberMap.GetOptions().Aliases() == null || memberMap.GetOptions().Aliases().Length == 0
            ? DateTimeOffset.Parse(text, provider, styles)
            : DateTimeOffset.ParseExact(text, memberMap.GetOptions().Aliases(), provider, styles);
    }
}
