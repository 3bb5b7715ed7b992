using System.Globalization;
using System.Text;

/// <summary>
/// Adds where a JSON error happened to its message: the path, then the line and position when the
/// reader or token knows them.
/// </summary>
internal static class MessageFormatter2
{
    internal static string FormatMessage(IJsonLineInfo lineInfo, string path, string message)
    {
        StringBuilder text = new StringBuilder(message.TrimEnd());
        text.Append(' ');
        text.AppendFormat(CultureInfo.InvariantCulture, "Path '{0}'", path);
        if (lineInfo != null && lineInfo.HasLineInfo())
        {
            text.AppendFormat(CultureInfo.InvariantCulture, ", line {0}, position {1}", lineInfo.LineNumber, lineInfo.LinePosition);
        }
        text.Append('.');
        return text.ToString();
    }
}
