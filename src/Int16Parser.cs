using System.Globalization;

/// <summary>
/// Reads a short with the member's number styles (Integer when none are set) and culture.
/// </summary>
internal sealed class Int16Parser : BaseConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        NumberStyles styles = memberMap.GetOptions().NumberStyles() ?? NumberStyles.Integer;
        short value;
        if (short.TryParse(text, styles, memberMap.GetOptions().Culture(), out value))
        {
            return value;
        }
        return base.ConvertFromString(text, context, memberMap);
    }
}
