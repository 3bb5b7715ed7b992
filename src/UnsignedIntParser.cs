/*
 * Parses text as a uint with the member map's number styles and culture, falling back to the base
 * converter when parsing fails.
 */
using System.Globalization;
internal sealed class UnsignedIntParser : BaseConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        NumberStyles value = memberMap.GetOptions().NumberStyles() ?? NumberStyles.Integer;
        uint num;
        if (uint.TryParse(text, value, memberMap.GetOptions().Culture(), out num))
        {
            return num;
        }
        return base.ConvertFromString(text, context, memberMap);
    }
}
