using Newtonsoft.Json;

/// <summary>
/// The package's serializer settings, with the output format set the way ConfigStore sets it.
/// </summary>
internal sealed class SerializerOptions : JsonSerializerSettings
{
    public void SetOutputFormat(OutputFormat value)
    {
        DefaultValueHandling = (DefaultValueHandling)value;
    }
}
