using Newtonsoft.Json;

/// <summary>
/// Turns values into JSON text and back through the package's serializer.
/// </summary>
internal static class Serializer
{
    public static T Deserialize<T>(string text, SerializerOptions options)
    {
        return JsonConvert.DeserializeObject<T>(text, options);
    }

    public static string Serialize(object value, Formatting mode, SerializerOptions options)
    {
        return JsonConvert.SerializeObject(value, mode, options);
    }
}
