using System.Globalization;

/// <summary>
/// Reads a decimal with the member's number styles (Number when none are set) and culture.
/// </summary>
internal sealed class DecimalParser : BaseConverter
{
    public override object __n7c63e75336e51cf9e6cd47b6(string text, Context context, MemberMap memberMap)
    {
        NumberStyles styles = memberMap.GetOptions().NumberStyles() ?? NumberStyles.Number;
        decimal value;
        if (decimal.TryParse(text, styles, memberMap.GetOptions().Culture(), out value))
        {
            return value;
        }
        return base.__n7c63e75336e51cf9e6cd47b6(text, context, memberMap);
    }
}
