/*
 * Reads any JSON value into plain .NET objects: objects become ExpandoObject instances, arrays
 * become List<object?>, and scalar tokens come back as the reader's value. ReadValue dispatches on
 * the current token, and ReadObject and ReadList call it again for each nested value. Writing is
 * switched off, and the converter claims only ExpandoObject.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using Newtonsoft.Json;

#nullable enable
internal sealed class JsonDynamicConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
    }

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        return ReadValue(reader);
    }

    private object? ReadValue(JsonReader reader)
    {
        // If no content token can be reached, the input has ended where a value was expected, and
        // that throws.
        if (!reader.MoveToContent())
        {
            throw CodedException.Wrap(reader, StringTable.Lookup(1354071654));
        }
        switch (reader.GetTokenType())
        {
            case JsonToken.StartObject:
                return ReadObject(reader);

            case JsonToken.StartArray:
                return ReadList(reader);

            default:
                if (TokenTypes.IsValueToken(reader.GetTokenType()))
                {
                    return reader.GetValue();
                }
                throw CodedException.Wrap(reader, MessageFormatter.FormatWith(StringTable.Lookup(1354071607), CultureInfo.InvariantCulture, reader.GetTokenType()));
        }
    }

    private object ReadList(JsonReader reader)
    {
        IList<object?> list = new List<object?>();
        // Each Read moves to the next element; a nested value leaves the reader on its own closing
        // token, so the next Read moves past it. Comments are skipped, and input that ends before
        // EndArray throws.
        while (reader.Read())
        {
            switch (reader.GetTokenType())
            {
                case JsonToken.EndArray:
                    return list;

                default:
                    {
                        object? value = ReadValue(reader);
                        list.Add(value);
                        break;
                    }
                case JsonToken.Comment:
                    break;
            }
        }
        throw CodedException.Wrap(reader, StringTable.Lookup(1354071654));
    }

    private object ReadObject(JsonReader reader)
    {
        IDictionary<string, object> dictionary = new ExpandoObject();
        // Tokens other than property names, EndObject and comments are ignored here.
        while (reader.Read())
        {
            switch (reader.GetTokenType())
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = reader.GetValue().ToString();
                        if (!reader.Read())
                        {
                            throw CodedException.Wrap(reader, StringTable.Lookup(1354071654));
                        }

                        object? value = ReadValue(reader);
                        // A repeated property name overwrites the earlier value, so the last
                        // occurrence wins.
                        dictionary[propertyName] = value!;
                        break;
                    }
                case JsonToken.EndObject:
                    return dictionary;
                case JsonToken.Comment:
                    break;
            }
        }
        throw CodedException.Wrap(reader, StringTable.Lookup(1354071654));
    }

    public override bool CanConvert(Type objectType)
    {
        // Only an exact ExpandoObject target matches; derived or other dynamic types are not
        // claimed.
        return objectType == typeof(ExpandoObject);
    }

    public override bool CanWrite => false;
}
#nullable disable
