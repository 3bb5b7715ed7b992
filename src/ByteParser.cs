using System.Globalization;

/// <summary>
/// Reads a byte with the member's number styles (Integer when none are set) and culture.
/// </summary>
internal sealed class ByteParser : BaseConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        NumberStyles styles = memberMap.GetOptions().NumberStyles() ?? NumberStyles.Integer;
        byte value;
        if (byte.TryParse(text, styles, memberMap.GetOptions().Culture(), out value))
        {
            return value;
        }
        return base.ConvertFromString(text, context, memberMap);
    }
}
