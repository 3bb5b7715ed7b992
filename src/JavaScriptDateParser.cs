using System;
using Newtonsoft.Json;

internal static class JavaScriptDateParser
{
    /// <summary>
    /// Reads the arguments of a date constructor the reader stands on, up to its end: one number is
    /// milliseconds since 1970 UTC; two to seven are year, month from 0, day, hours, minutes,
    /// seconds and milliseconds. Anything else gives false and a message.
    /// </summary>
    public static bool TryParse(JsonReader reader, out DateTime date, out string errorMessage)
    {
        date = default(DateTime);
        errorMessage = null;
        long[] parts = new long[7];
        int count = 0;
        while (true)
        {
            if (!reader.Read())
            {
                errorMessage = "Unexpected end when reading date constructor.";
                return false;
            }
            if (reader.TokenType == JsonToken.EndConstructor)
            {
                break;
            }
            if (reader.TokenType != JsonToken.Integer && reader.TokenType != JsonToken.Float)
            {
                errorMessage = "Unexpected token when reading date constructor. Expected Integer, got " + reader.TokenType + ".";
                return false;
            }
            if (count == parts.Length)
            {
                errorMessage = "Unexpected number of arguments when reading date constructor.";
                return false;
            }
            parts[count++] = Convert.ToInt64(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
        }
        if (count == 0)
        {
            errorMessage = "Date constructor has no arguments.";
            return false;
        }
        if (count == 1)
        {
            date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(parts[0]);
            return true;
        }
        date = new DateTime((int)parts[0], (int)parts[1] + 1, count > 2 ? (int)parts[2] : 1, (int)parts[3], (int)parts[4], (int)parts[5], (int)parts[6]);
        return true;
    }
}
