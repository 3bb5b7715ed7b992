using System.Collections.Generic;
using System.Text;

/// <summary>
/// Text helpers of the plain-text report: word wrapping and repeated strings.
/// </summary>
internal static class TextWrapper
{
    /// <summary>
    /// Breaks the text at spaces into lines of at most width characters; a longer word stands on
    /// a line of its own.
    /// </summary>
    public static IEnumerable<string> Wrap(string text, int width)
    {
        if (text == null)
        {
            yield break;
        }
        StringBuilder line = new StringBuilder();
        foreach (string word in text.Split(' '))
        {
            if (line.Length > 0 && line.Length + 1 + word.Length > width)
            {
                yield return line.ToString();
                line.Clear();
            }
            if (line.Length > 0)
            {
                line.Append(' ');
            }
            line.Append(word);
        }
        yield return line.ToString();
    }

    public static string Repeat(string text, int count)
    {
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < count; i++)
        {
            result.Append(text);
        }
        return result.ToString();
    }
}
