/// <summary>
/// Reads a char from a field of one character, white space around it ignored.
/// </summary>
internal sealed class CharParser : BaseConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        if (text != null && text.Length > 1)
        {
            text = text.Trim();
        }
        if (text != null && text.Length == 1)
        {
            return text[0];
        }
        return base.ConvertFromString(text, context, memberMap);
    }
}
