using System.Globalization;

/// <summary>
/// Reads a bool from true/false, 1/0, or the member's own true and false texts (any case).
/// </summary>
internal sealed class BooleanParser : BaseConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        bool value;
        if (bool.TryParse(text, out value))
        {
            return value;
        }
        short number;
        if (short.TryParse(text, out number) && (number == 0 || number == 1))
        {
            return number == 1;
        }
        string trimmed = (text ?? string.Empty).Trim();
        if (memberMap.GetOptions().Patterns().Exists(pattern => string.Compare(pattern, trimmed, true, memberMap.GetOptions().Culture()) == 0))
        {
            return true;
        }
        if (memberMap.GetOptions().Exclusions().Exists(pattern => string.Compare(pattern, trimmed, true, memberMap.GetOptions().Culture()) == 0))
        {
            return false;
        }
        return base.ConvertFromString(text, context, memberMap);
    }
}
