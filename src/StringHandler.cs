/// <summary>
/// Reads a string as it stands; a missing field reads as empty, and a field equal to one of the
/// member's null texts reads as null.
/// </summary>
internal sealed class StringHandler : BaseConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        if (text == null)
        {
            return string.Empty;
        }
        if (memberMap.GetOptions().Markers().Contains(text))
        {
            return null;
        }
        return text;
    }
}
