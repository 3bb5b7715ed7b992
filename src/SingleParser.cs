using System.Globalization;

/// <summary>
/// Reads a float with the member's number styles (Float when none are set) and culture.
/// </summary>
internal sealed class SingleParser : BaseConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        NumberStyles styles = memberMap.GetOptions().NumberStyles() ?? NumberStyles.Float;
        float value;
        if (float.TryParse(text, styles, memberMap.GetOptions().Culture(), out value))
        {
            return value;
        }
        return base.ConvertFromString(text, context, memberMap);
    }
}
