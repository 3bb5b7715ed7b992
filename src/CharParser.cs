/// <summary>
/// Reads a char from a field of one character, white space around it ignored.
/// </summary>
internal sealed class CharParser : BaseConverter
{
    public override object __n7c63e75336e51cf9e6cd47b6(string text, Context context, MemberMap memberMap)
    {
        if (text != null && text.Length > 1)
        {
            text = text.Trim();
        }
        if (text != null && text.Length == 1)
        {
            return text[0];
        }
        return base.__n7c63e75336e51cf9e6cd47b6(text, context, memberMap);
    }
}
