using System.Globalization;

internal sealed class LongStringConverter : BaseConverter
{
    public override object ParseValue(string text, Context context, MemberMap memberMap)
    {
        NumberStyles? configuredStyles = memberMap.GetOptions().GetNumberStyles();
        // With no configured styles, plain integer syntax is used: optional sign and surrounding
        // white space.
        NumberStyles styles = configuredStyles ?? NumberStyles.Integer;
        long value;
        if (long.TryParse(text, styles, memberMap.GetOptions().GetCultureInfo(), out value))
        {
            return value;
        }
        // On a parse failure the base converter decides the result.
        return base.ParseValue(text, context, memberMap);
    }
}
