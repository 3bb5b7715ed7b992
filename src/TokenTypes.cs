using Newtonsoft.Json;

internal static class TokenTypes
{
    /// <summary>
    /// True for the tokens that carry a single value rather than open or close a container.
    /// </summary>
    public static bool IsValueToken(JsonToken token)
    {
        switch (token)
        {
            case JsonToken.Integer:
            case JsonToken.Float:
            case JsonToken.String:
            case JsonToken.Boolean:
            case JsonToken.Undefined:
            case JsonToken.Null:
            case JsonToken.Date:
            case JsonToken.Bytes:
                return true;
            default:
                return false;
        }
    }
}
