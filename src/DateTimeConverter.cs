using System;
using System.Globalization;
using System.IO;

/// <summary>
/// Date arithmetic of the JSON copy: JavaScript ticks are milliseconds since 1970-01-01 UTC.
/// </summary>
internal static class DateTimeConverter
{
    private static readonly long EpochTicks = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;

    public static long ToJavaScriptTicks(DateTime utcDateTime)
    {
        return ToTicks(utcDateTime, false);
    }

    /// <summary>
    /// With convertToUtc the value is first taken to UTC; otherwise its ticks are used as they are.
    /// </summary>
    public static long ToTicks(DateTime dateTime, bool convertToUtc)
    {
        long ticks = convertToUtc ? dateTime.ToUniversalTime().Ticks : dateTime.Ticks;
        return (ticks - EpochTicks) / TimeSpan.TicksPerMillisecond;
    }

    /// <summary>
    /// A UTC value is already universal; any other kind is moved back by its offset.
    /// </summary>
    public static long ToTicksWithOffset(DateTime dateTime, TimeSpan offset)
    {
        long ticks = dateTime.Kind == DateTimeKind.Utc ? dateTime.Ticks : dateTime.Ticks - offset.Ticks;
        return (ticks - EpochTicks) / TimeSpan.TicksPerMillisecond;
    }

    public static void WriteDateTimeString(TextWriter writer, DateTime value, DateFormatStyle style, string format, CultureInfo culture)
    {
        writer.Write(value.ToString(format ?? "yyyy-MM-dd'T'HH:mm:ss.FFFFFFFK", culture));
    }

    public static void WriteDateTimeString(TextWriter writer, DateTimeOffset value, DateFormatStyle style, string format, CultureInfo culture)
    {
        writer.Write(value.ToString(format ?? "yyyy-MM-dd'T'HH:mm:ss.FFFFFFFzzz", culture));
    }
}
