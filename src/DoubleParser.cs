using System.Globalization;

/// <summary>
/// Reads a double with the member's number styles (Float when none are set) and culture.
/// </summary>
internal sealed class DoubleParser : BaseConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        NumberStyles styles = memberMap.GetOptions().NumberStyles() ?? NumberStyles.Float;
        double value;
        if (double.TryParse(text, styles, memberMap.GetOptions().Culture(), out value))
        {
            return value;
        }
        return base.ConvertFromString(text, context, memberMap);
    }
}
