/*
 * Serializes Regex with Newtonsoft.Json. A BSON writer gets a native regex with an options string,
 * and any other writer gets an object holding the pattern and the serialized RegexOptions. Reading
 * accepts that object form, a slash-delimited string with an options suffix, or null, and any
 * other token throws a CodedException.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

internal sealed class RegexJsonConverter : JsonConverter
{
	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		if (value == null)
		{
			writer.WriteNull();
			return;
		}
		Regex regex = (Regex)value;
		BsonDataWriter bsonWriter = writer as BsonDataWriter;
		if (bsonWriter != null)
		{
			WriteBson(bsonWriter, regex);
		}
		else
		{
			WriteJson(writer, regex, serializer);
		}
	}

	private bool HasFlag(RegexOptions options, RegexOptions flag)
	{
		return (options & flag) == flag;
	}

	private void WriteBson(BsonDataWriter writer, Regex regex)
	{
		// This starts as null, and concatenating onto null yields just the appended text, so
		// absent flags add nothing. One fragment is appended regardless of flags, between the
		// Singleline and ExplicitCapture checks.
		string options = null;
		if (HasFlag(regex.Options, RegexOptions.IgnoreCase))
		{
			options += StringTable.Lookup(1354071176);
		}
		if (HasFlag(regex.Options, RegexOptions.Multiline))
		{
			options += StringTable.Lookup(1354060607);
		}
		if (HasFlag(regex.Options, RegexOptions.Singleline))
		{
			options += StringTable.Lookup(1354071168);
		}
		options += StringTable.Lookup(1354060674);
		if (HasFlag(regex.Options, RegexOptions.ExplicitCapture))
		{
			options += StringTable.Lookup(1354040769);
		}
		writer.WriteRegex(regex.ToString(), options);
	}

	private void WriteJson(JsonWriter writer, Regex regex, JsonSerializer serializer)
	{
		// With a DefaultContractResolver, both property names pass through its naming rule;
		// otherwise they are written as looked up.
		DefaultContractResolver resolver = serializer.ContractResolver as DefaultContractResolver;
		writer.WriteStartObject();
		writer.WritePropertyName((resolver == null) ? StringTable.Lookup(1354071160) : resolver.GetResolvedPropertyName(StringTable.Lookup(1354071160)));
		writer.WriteValue(regex.ToString());
		writer.WritePropertyName((resolver != null) ? resolver.GetResolvedPropertyName(StringTable.Lookup(1354071150)) : StringTable.Lookup(1354071150));
		serializer.Serialize(writer, regex.Options);
		writer.WriteEndObject();
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		switch (reader.GetTokenType())
		{
		case JsonToken.StartObject:
			return ReadRegexObject(reader, serializer);
		case JsonToken.String:
			return ReadRegexString(reader);
		case JsonToken.Null:
			return null;
		}
		throw CodedException.Wrap(reader, StringTable.Lookup(1354071132));
	}

	private object ReadRegexString(JsonReader reader)
	{
		string text = (string)reader.GetValue();
		// The text needs a leading slash and a later one: the text between them is the pattern and
		// the rest the options. Example: "/ab/" gives pattern "ab" with an empty suffix, while "/"
		// alone has its last slash at 0 and throws.
		if (text.Length > 0 && text[0] == '/')
		{
			int lastSlash = text.LastIndexOf('/');
			if (lastSlash > 0)
			{
				string pattern = text.Substring(1, lastSlash - 1);
				RegexOptions options = NameHelper.ParseRegexOptions(text.Substring(lastSlash + 1));
				return new Regex(pattern, options);
			}
		}
		throw CodedException.Wrap(reader, StringTable.Lookup(1354071095));
	}

	private Regex ReadRegexObject(JsonReader reader, JsonSerializer serializer)
	{
		string text = null;
		RegexOptions? regexOptions = default(RegexOptions?);
		while (reader.Read())
		{
			switch (reader.GetTokenType())
			{
			case JsonToken.PropertyName:
			{
				string text2 = reader.GetValue().ToString();
				// Each property name must be followed by a value token, and input that ends there
				// throws.
				if (!reader.Read())
				{
					throw CodedException.Wrap(reader, StringTable.Lookup(1354071040));
				}
				// Names compare case-insensitively, and unknown properties are skipped together
				// with their whole value.
				if (string.Equals(text2, StringTable.Lookup(1354071160), StringComparison.OrdinalIgnoreCase))
				{
					text = (string)reader.GetValue();
				}
				else if (string.Equals(text2, StringTable.Lookup(1354071150), StringComparison.OrdinalIgnoreCase))
				{
					regexOptions = serializer.Deserialize<RegexOptions>(reader);
				}
				else
				{
					reader.Skip();
				}
				break;
			}
			case JsonToken.EndObject:
				// The pattern is required; missing options default to none.
				if (text == null)
				{
					throw CodedException.Wrap(reader, StringTable.Lookup(1354071513));
				}
				return new Regex(text, regexOptions.GetValueOrDefault());
			}
		}
		// Reaching the end of input before EndObject throws.
		throw CodedException.Wrap(reader, StringTable.Lookup(1354071040));
	}

	public override bool CanConvert(Type objectType)
	{
		// The name comparison runs first, and the type identity check runs only for matching
		// names.
		if (objectType.Name == StringTable.Lookup(1354071460))
		{
			return IsRegex(objectType);
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool IsRegex(Type objectType)
	{
		return objectType == typeof(Regex);
	}
}
