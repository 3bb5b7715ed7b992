/// <summary>
/// Names in camel case: the leading capitals are lowered, so "ItemCount" gives "itemCount" and
/// "URLValue" gives "urlValue".
/// </summary>
internal sealed class FlaggedStringFormatter : StringTransform
{
    protected override string Format(string value)
    {
        if (string.IsNullOrEmpty(value) || !char.IsUpper(value[0]))
        {
            return value;
        }
        char[] chars = value.ToCharArray();
        for (int i = 0; i < chars.Length && char.IsUpper(chars[i]); i++)
        {
            // The last capital of a run stays when a lower-case letter follows it: it starts a word.
            if (i > 0 && i + 1 < chars.Length && char.IsLower(chars[i + 1]))
            {
                break;
            }
            chars[i] = char.ToLowerInvariant(chars[i]);
        }
        return new string(chars);
    }
}
