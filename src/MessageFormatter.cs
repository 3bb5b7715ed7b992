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
}
