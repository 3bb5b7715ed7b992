using Newtonsoft.Json;

/// <summary>
/// The reader calls of the JSON copy, in its Get style, on the package's reader.
/// </summary>
internal static class PipelineRunnerExtensions
{
    public static JsonToken GetTokenType(this JsonReader reader)
    {
        return reader.TokenType;
    }

    public static object GetValue(this JsonReader reader)
    {
        return reader.Value;
    }

    /// <summary>
    /// Skips comments and the not-yet-started state; false when the input ends first.
    /// </summary>
    public static bool MoveToContent(this JsonReader reader)
    {
        JsonToken token = reader.TokenType;
        while (token == JsonToken.None || token == JsonToken.Comment)
        {
            if (!reader.Read())
            {
                return false;
            }
            token = reader.TokenType;
        }
        return true;
    }
}
