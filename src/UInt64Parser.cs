using System.Globalization;

/// <summary>
/// Reads a ulong with the member's number styles (Integer when none are set) and culture.
/// </summary>
internal sealed class UInt64Parser : BaseConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        NumberStyles styles = memberMap.GetOptions().NumberStyles() ?? NumberStyles.Integer;
        ulong value;
        if (ulong.TryParse(text, styles, memberMap.GetOptions().Culture(), out value))
        {
            return value;
        }
        return base.ConvertFromString(text, context, memberMap);
    }
}
