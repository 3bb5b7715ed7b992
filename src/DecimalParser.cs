using System.Globalization;

/// <summary>
/// Reads a decimal with the member's number styles (Number when none are set) and culture.
/// </summary>
internal sealed class DecimalParser : BaseConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        NumberStyles styles = memberMap.GetOptions().NumberStyles() ?? NumberStyles.Number;
        decimal value;
        if (decimal.TryParse(text, styles, memberMap.GetOptions().Culture(), out value))
        {
            return value;
        }
        return base.ConvertFromString(text, context, memberMap);
    }
}
