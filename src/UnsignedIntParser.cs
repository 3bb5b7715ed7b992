using System.Globalization;
internal sealed class UnsignedIntParser : BaseConverter
{
    public override object ParseValue(string text, Context context, MemberMap memberMap)
    {
        // Without a configured style the text is parsed as NumberStyles.Integer, which allows a
        // leading sign, but negative values still fail for uint.
        NumberStyles value = memberMap.GetOptions().rkm() ?? NumberStyles.Integer;
        uint num;
        if (uint.TryParse(text, value, memberMap.GetOptions().lds(), out num))
        {
            return num;
        }
        // On parse failure the base converter decides the result.
        return base.ParseValue(text, context, memberMap);
    }
}
