/*
 * Serialises dates as a JSON constructor call that wraps the JavaScript tick count of the UTC
 * instant, and reads that same constructor form back. Reading accepts null only when the target
 * type allows it. Any token other than the expected constructor is rejected with an error that
 * names the token type and value. The parsed DateTime is returned, or wrapped in a DateTimeOffset
 * when the target is DateTimeOffset or its nullable form.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

internal sealed class JavaScriptDateConverter : DateTimeConverterBase
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        long ticks;
        if (value is DateTime dateTime)
        {
            // Both branches convert to UTC first, so equal instants produce equal tick counts
            // whatever their local offset.
            ticks = DateTimeConverter.ToJavaScriptTicks(dateTime.ToUniversalTime());
        }
        else if (value is DateTimeOffset dateTimeOffset)
        {
            ticks = DateTimeConverter.ToJavaScriptTicks(dateTimeOffset.ToUniversalTime().UtcDateTime);
        }
        else
        {
            // Only DateTime and DateTimeOffset can be written.
            throw new CodedException(StringTable.Lookup(1354071856));
        }

        writer.WriteStartConstructor(StringTable.Lookup(1354071826));
        writer.WriteValue(ticks);
        writer.WriteEndConstructor();
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.GetTokenType() == JsonToken.Null)
        {
            if (!ReflectionHelper3.AllowsNull(objectType))
            {
                throw CodedException.Wrap(
                    reader,
                    MessageFormatter.FormatWith(StringTable.Lookup(1354068593), CultureInfo.InvariantCulture, objectType));
            }

            return null;
        }

        // The constructor name must equal, ordinally, the one WriteJson emits.
        if (reader.GetTokenType() != JsonToken.StartConstructor
            || !string.Equals(reader.GetValue()?.ToString(), StringTable.Lookup(1354071826), StringComparison.Ordinal))
        {
            throw CodedException.Wrap(
                reader,
                MessageFormatter.FormatWith(StringTable.Lookup(1354071813), CultureInfo.InvariantCulture, reader.GetTokenType(), reader.GetValue()));
        }

        // The parser consumes the rest of the constructor; any failure message it returns is
        // wrapped with the reader's context.
        if (!JavaScriptDateParser.TryParse(reader, out DateTime date, out string errorMessage))
        {
            throw CodedException.Wrap(reader, errorMessage);
        }

        // Nullable<DateTimeOffset> is unwrapped, so it too receives a DateTimeOffset; every other
        // target gets the DateTime.
        Type type = ReflectionHelper3.IsNullableType(objectType) ? Nullable.GetUnderlyingType(objectType) : objectType;
        if (type == typeof(DateTimeOffset))
        {
            // The offset is derived from the parsed DateTime's Kind.
            return new DateTimeOffset(date);
        }

        return date;
    }
}
