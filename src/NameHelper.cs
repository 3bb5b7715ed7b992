/*
 * Static helpers for loose value equality, error message building, byte array ordering,
 * colon-separated name splitting and regex option parsing. GetPrefix and GetSuffix both delegate
 * to SplitOnColon and each returns one half of its result.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;

internal static class NameHelper
{
	/// <summary>
	/// Because of Conditional, calls to this method are removed from builds that do not define
	/// DEBUG.
	/// </summary>
	[ScopeAttribute(2)]
	[Conditional("DEBUG")]
	public static void DebugAssert([ParameterFlagAttribute(false)] bool condition, string message)
	{
	}

	[ScopeAttribute(2)]
	public static bool AreEqual(object first, object second)
	{
		// The same reference, or both null, counts as equal.
		if (first == second)
		{
			return true;
		}
		if (first == null || second == null)
		{
			return false;
		}
		// Values of different types compare through decimal when both pass IsNumeric, otherwise
		// through AreNearlyEqual when both are floating types; any other mismatch is unequal.
		if (first.GetType() != second.GetType())
		{
			if (NumericChecks.IsNumeric(first) && NumericChecks.IsNumeric(second))
			{
				return Convert.ToDecimal(first, CultureInfo.CurrentCulture).Equals(Convert.ToDecimal(second, CultureInfo.CurrentCulture));
			}
			if ((first is double || first is float || first is decimal) && (second is double || second is float || second is decimal))
			{
				return NumberMath.AreNearlyEqual(Convert.ToDouble(first, CultureInfo.CurrentCulture), Convert.ToDouble(second, CultureInfo.CurrentCulture));
			}
			return false;
		}
		return first.Equals(second);
	}

	/// <summary>
	/// Returns the exception rather than throwing it; the message is the caller's text, a newline,
	/// and then a line formatted with the value.
	/// </summary>
	public static ArgumentOutOfRangeException CreateOutOfRange(string paramName, object value, string text)
	{
		string message = text + Environment.NewLine + MessageFormatter.FormatWith(StringTable.Lookup(1354090903), CultureInfo.InvariantCulture, value);
		return new ArgumentOutOfRangeException(paramName, message);
	}

	public static string Describe([PayloadAttribute(2)] object value)
	{
		if (value == null)
		{
			return StringTable.Lookup(1354090347);
		}
		string text = value as string;
		if (text != null)
		{
			// Strings are wrapped in the same looked-up text on both sides, which sets them apart
			// from other values.
			return StringTable.Lookup(1354046236) + text + StringTable.Lookup(1354046236);
		}
		return value.ToString();
	}

	public static int CompareBytes(byte[] first, byte[] second)
	{
		int length = first.Length;
		// Length decides first, so {9} sorts before {1, 1}; only arrays of equal length are
		// compared byte by byte.
		int result = length.CompareTo(second.Length);
		if (result != 0)
		{
			return result;
		}
		for (int i = 0; i < first.Length; i++)
		{
			int comparison = first[i].CompareTo(second[i]);
			if (comparison != 0)
			{
				return comparison;
			}
		}
		return 0;
	}

	[return: PayloadAttribute(2)]
	public static string GetPrefix(string text)
	{
		SplitOnColon(text, out string prefix, out string suffix);
		return prefix;
	}

	public static string GetSuffix(string text)
	{
		SplitOnColon(text, out string prefix, out string suffix);
		return suffix;
	}

	public static void SplitOnColon(string text, [PayloadAttribute(2)] out string prefix, out string suffix)
	{
		int index = text.IndexOf(':');
		// No colon, a leading colon or a trailing colon leaves prefix null and the whole text as
		// suffix; "a:b:c" splits at the first colon into "a" and "b:c".
		if (index == -1 || index == 0 || text.Length - 1 == index)
		{
			prefix = null;
			suffix = text;
		}
		else
		{
			prefix = text.Substring(0, index);
			suffix = text.Substring(index + 1);
		}
	}

	internal static RegexOptions ParseRegexOptions(string text)
	{
		RegexOptions regexOptions = RegexOptions.None;
		// Letters are case-sensitive, unknown characters are ignored and repeats add nothing, so
		// "ixi" gives IgnoreCase plus ExplicitCapture.
		for (int i = 0; i < text.Length; i++)
		{
			switch (text[i])
			{
				case 'i':
					regexOptions |= RegexOptions.IgnoreCase;
					break;
				case 'm':
					regexOptions |= RegexOptions.Multiline;
					break;
				case 's':
					regexOptions |= RegexOptions.Singleline;
					break;
				case 'x':
					regexOptions |= RegexOptions.ExplicitCapture;
					break;
			}
		}
		return regexOptions;
	}
}
