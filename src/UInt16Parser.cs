using System.Globalization;

/// <summary>
/// Reads a ushort with the member's number styles (Integer when none are set) and culture.
/// </summary>
internal sealed class UInt16Parser : BaseConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        NumberStyles styles = memberMap.GetOptions().NumberStyles() ?? NumberStyles.Integer;
        ushort value;
        if (ushort.TryParse(text, styles, memberMap.GetOptions().Culture(), out value))
        {
            return value;
        }
        return base.ConvertFromString(text, context, memberMap);
    }
}
