using System.Globalization;

/// <summary>
/// Reads an int with the member's number styles (Integer when none are set) and culture.
/// </summary>
internal sealed class Int32Handler : BaseConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        NumberStyles styles = memberMap.GetOptions().NumberStyles() ?? NumberStyles.Integer;
        int value;
        if (int.TryParse(text, styles, memberMap.GetOptions().Culture(), out value))
        {
            return value;
        }
        return base.ConvertFromString(text, context, memberMap);
    }
}
