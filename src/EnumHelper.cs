using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Enum values as names and back, with the names passed through a naming strategy; flag
/// combinations are written as names joined by ", ".
/// </summary>
internal static class EnumHelper
{
    private static string NameOf(string name, StringTransform naming)
    {
        return naming == null ? name : naming.FormatConditional(name, false);
    }

    /// <summary>
    /// False when the value is not a defined member nor a combination of defined flags.
    /// </summary>
    public static bool TryToEnumName(Type enumType, object value, StringTransform naming, out string name)
    {
        string text = Enum.Format(enumType, value, "G");
        if (text.Length == 0 || char.IsDigit(text[0]) || text[0] == '-')
        {
            name = null;
            return false;
        }
        string[] parts = text.Split(new[] { ", " }, StringSplitOptions.None);
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i] = NameOf(parts[i], naming);
        }
        name = string.Join(", ", parts);
        return true;
    }

    /// <summary>
    /// Reads a name, a comma-separated list of flag names or, unless integers are disallowed, a
    /// number. Names match their strategy form or their declared form, ignoring case.
    /// </summary>
    public static object Parse(Type enumType, StringTransform naming, string text, bool disallowIntegers)
    {
        Guard.RequireNotNull(text, nameof(text));
        string trimmed = text.Trim();
        if (trimmed.Length > 0 && (char.IsDigit(trimmed[0]) || trimmed[0] == '-' || trimmed[0] == '+'))
        {
            if (disallowIntegers)
            {
                throw new FormatException(MessageFormatter.FormatWith("Integer string '{0}' is not allowed.", CultureInfo.InvariantCulture, trimmed));
            }
            return Enum.ToObject(enumType, Convert.ChangeType(trimmed, Enum.GetUnderlyingType(enumType), CultureInfo.InvariantCulture));
        }
        Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (string declared in Enum.GetNames(enumType))
        {
            names[declared] = declared;
            names[NameOf(declared, naming)] = declared;
        }
        List<string> found = new List<string>();
        foreach (string part in trimmed.Split(','))
        {
            if (!names.TryGetValue(part.Trim(), out string declared))
            {
                throw new ArgumentException(MessageFormatter.FormatWith("Requested value '{0}' was not found.", CultureInfo.InvariantCulture, part.Trim()));
            }
            found.Add(declared);
        }
        return Enum.Parse(enumType, string.Join(", ", found));
    }
}
