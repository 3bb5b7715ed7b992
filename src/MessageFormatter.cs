using System;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Text helpers of the JSON copy: formatting messages, empty checks and the name transforms the
/// naming strategies apply.
/// </summary>
internal static class MessageFormatter
{
    public static string FormatWith(string format, IFormatProvider provider, params object[] args)
    {
        return string.Format(provider, format, args);
    }

    public static bool IsNullOrEmpty(string value)
    {
        return string.IsNullOrEmpty(value);
    }

    public static StringWriter CreateStringWriter(int capacity)
    {
        return new StringWriter(new StringBuilder(capacity), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Lower-cases a name and puts an underscore where a new word starts: "ItemCount" gives
    /// "item_count", "HTTPServer" gives "http_server".
    /// </summary>
    public static string Normalize(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }
        StringBuilder text = new StringBuilder(value.Length + 4);
        for (int i = 0; i < value.Length; i++)
        {
            char c = value[i];
            if (char.IsUpper(c))
            {
                bool previousLower = i > 0 && (char.IsLower(value[i - 1]) || char.IsDigit(value[i - 1]));
                bool nextLower = i > 0 && i + 1 < value.Length && char.IsLower(value[i + 1]) && char.IsUpper(value[i - 1]);
                if ((previousLower || nextLower) && text.Length > 0 && text[text.Length - 1] != '_')
                {
                    text.Append('_');
                }
                text.Append(char.ToLowerInvariant(c));
            }
            else if (c == ' ')
            {
                if (text.Length > 0 && text[text.Length - 1] != '_')
                {
                    text.Append('_');
                }
            }
            else
            {
                text.Append(c);
            }
        }
        return text.ToString();
    }

    /// <summary>
    /// The same word breaks as Normalize, joined by hyphens: "ItemCount" gives "item-count".
    /// </summary>
    public static string ConvertName(string value)
    {
        return Normalize(value)?.Replace('_', '-');
    }
}
