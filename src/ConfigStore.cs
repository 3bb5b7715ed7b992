/*
 * Loads and saves typed settings through Serializer, and lets environment variables or
 * --NAME=value command-line arguments replace single values. OverrideFromArgs walks a target's
 * public fields by reflection, puts each field name at the end of a key path, and hands short,
 * int, ushort, uint and string fields to the matching ReadSetting overload. Every lookup ends in
 * GetSetting, which parses the command line once into a shared dictionary and checks the prefixed
 * environment variable before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

internal static partial class ConfigStore
{
	private static readonly SerializerOptions settings;

	private static Dictionary<string, string> overrides;

	static ConfigStore()
	{
		SerializerOptions options = new SerializerOptions();
		options.SetOutputFormat(OutputFormat.All);
		settings = options;
		overrides = null;
	}

	public static T Load<T>(string path)
	{
		T result = Serializer.Deserialize<T>(File.ReadAllText(path), settings);
		return result;
	}

	public static void Save<T>(string path, T value)
	{
		File.WriteAllText(path, Serializer.Serialize(value, Formatting.Indented, settings));
	}

	public static void OverrideFromArgs<T>(ref T target, string[] path)
	{
		Type type = target.GetType();
		// SetValue on a boxed struct changes the box, so the fields are written there and the box
		// is cast back into target at the end.
		object boxed = target;
		// The caller's path plus one last slot that is reused for each field name: path {"Net"}
		// and field Port give {"Net","Port"}.
		string[] keys = new string[path.Length + 1];
		string text;
		int last = keys.Length - 1;
		Array.Copy(path, keys, path.Length);
		MemberInfo[] members = type.GetMembers();
		foreach (MemberInfo member in members)
		{
			if (member.MemberType != MemberTypes.Field)
			{
				continue;
			}
			FieldInfo field = type.GetField(member.Name);
			object value = field.GetValue(boxed);
			keys[last] = member.Name;
			// Only these four integer types and string are overridden. A string field holding null
			// is skipped too, because 'as' then yields null.
			if (value is short)
			{
				short shortValue = (short)value;
				ReadSetting(ref shortValue, keys);
				field.SetValue(boxed, shortValue);
				continue;
			}
			if (value is int)
			{
				int intValue = (int)value;
				ReadSetting(ref intValue, keys);
				field.SetValue(boxed, intValue);
				continue;
			}
			if (value is ushort)
			{
				ushort ushortValue = (ushort)value;
				ReadSetting(ref ushortValue, keys);
				field.SetValue(boxed, ushortValue);
				continue;
			}
			if (value is uint)
			{
				uint uintValue = (uint)value;
				ReadSetting(ref uintValue, keys);
				field.SetValue(boxed, uintValue);
				continue;
			}
			text = value as string;
			if (text != null)
			{
				ReadSetting(ref text, keys);
				field.SetValue(boxed, text);
			}
		}
		target = (T)boxed;
	}

	private static void ParseCommandLine()
	{
		if (overrides != null)
		{
			return;
		}
		overrides = new Dictionary<string, string>();
		string[] args = Environment.GetCommandLineArgs();
		// The filter delegate is created on first use and kept in a static field.
		Func<string, bool> filter = PredicateCache.Filter;
		if (filter == null)
		{
			filter = PredicateCache.Instance.IsOverrideArgument;
			PredicateCache.Filter = filter;
		}
		foreach (string arg in args.Where(filter))
		{
			// The filter ensures an '=' after the leading "--", so separator is at least 1:
			// --PORT=80 gives name PORT and value 80. A repeated name keeps its last value.
			string name = arg.Substring(2);
			int separator = name.IndexOf('=');
			string value = name.Substring(separator + 1);
			name = name.Substring(0, separator);
			overrides[name] = value;
		}
	}

	public static string GetSetting(string[] path)
	{
		ParseCommandLine();
		// Parts are joined with underscores and upper-cased, so {"Net","Port"} gives NET_PORT.
		// That key is looked up with the fixed prefix as an environment variable, then bare among
		// the command-line names. These names are stored as typed, so only upper-case command-line
		// names match.
		string key = string.Join("_", path).ToUpper();
		string variable = "QUAROVIO_SUNGAZER_" + key;
		string value = Environment.GetEnvironmentVariable(variable);
		if (value != null)
		{
			Console.WriteLine("{0} is overridden by env={1}", variable, value);
			return value;
		}
		overrides.TryGetValue(key, out value);
		if (value != null)
		{
			Console.WriteLine("{0} is overridden by cli={1}", key, value);
			return value;
		}
		return null;
	}

	public static void ReadSetting(ref string target, string[] path)
	{
		string value = GetSetting(path);
		if (value != null)
		{
			target = value;
		}
	}

	public static void ReadSetting(ref int target, string[] path)
	{
		// With no override the empty string fails TryParse, so target keeps its value, and an
		// override that cannot be parsed is ignored the same way.
		string text = string.Empty;
		ReadSetting(ref text, path);
		if (int.TryParse(text, out var parsed))
		{
			target = parsed;
		}
	}

	public static void ReadSetting(ref short target, string[] path)
	{
		string text = string.Empty;
		ReadSetting(ref text, path);
		if (short.TryParse(text, out var parsed))
		{
			target = parsed;
		}
	}

	public static void ReadSetting(ref uint target, string[] path)
	{
		string text = string.Empty;
		ReadSetting(ref text, path);
		if (uint.TryParse(text, out var parsed))
		{
			target = parsed;
		}
	}

	public static void ReadSetting(ref ushort target, string[] path)
	{
		string text = string.Empty;
		ReadSetting(ref text, path);
		if (ushort.TryParse(text, out var parsed))
		{
			target = parsed;
		}
	}

	[Serializable]
	private sealed partial class PredicateCache
	{
		public static Func<string, bool> Filter;

		public static readonly PredicateCache Instance = new PredicateCache();

		/// <summary>
		/// An override is given as --NAME=value.
		/// </summary>
		internal bool IsOverrideArgument(string arg)
		{
			return arg.StartsWith("--", StringComparison.Ordinal) && arg.IndexOf('=') > 2;
		}
	}
}
