/*
 * Small shared helpers. TreeNode2 is a tree-node base that stores a parent and a depth for
 * subclasses, which report their kind through Kind. ValueFormatter provides extension methods that
 * render ints, doubles, strings, bools, enums and colour values as code-like text. CharSpan is a
 * read-only struct that records a slice of a char array.
 */
using System;
using System.Globalization;

/// <summary>
/// Parent and depth are independent stored fields; SetParent does not change depth, so callers keep
/// the two consistent.
/// </summary>
internal abstract class TreeNode2
{
    public TreeNode2 GetParent()
    {
        TreeNode2 parent = this.parent;
        return parent;
    }

    public void SetParent(TreeNode2 parent)
    {
        this.parent = parent;
    }

    public int GetDepth()
    {
        int depth = this.depth;
        return depth;
    }

    public void SetDepth(int depth)
    {
        this.depth = depth;
    }

    public abstract Descriptor Kind();

    private TreeNode2 parent;

    private int depth;
}

internal static class ValueFormatter
{
    public static string ToInvariantText(this int value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Special values are checked before the invariant-culture fallback and get marker strings. The
    /// fallback writes 1.5 as "1.5" even where the current culture uses a comma.
    /// </summary>
    public static string DoubleToText(this double value)
    {
        if (double.IsNaN(value))
        {
            return StringTable.Lookup(1354104685);
        }
        if (double.IsPositiveInfinity(value))
        {
            return "+!inf!";
        }
        if (double.IsNegativeInfinity(value))
        {
            return "-!inf!";
        }
        if (value.Equals(double.MinValue))
        {
            return "!min!";
        }
        if (value.Equals(double.MaxValue))
        {
            return "!max!";
        }
        return value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Double quotes become single quotes before wrapping, so the quotes added at the end are the
    /// only double quotes in the result. Backslash, newline and carriage return are replaced with
    /// text from StringTable.Lookup.
    /// </summary>
    public static string Quote(this string value)
    {
        value = value.Replace("\"", "'");
        value = value.Replace("\\", StringTable.Lookup(1354090596));
        value = value.Replace("\n", StringTable.Lookup(1354090596));
        value = value.Replace("\r", StringTable.Lookup(1354090611));
        return "\"" + value + "\"";
    }

    /// <summary>
    /// bool.ToString yields "True" or "False"; lowering gives "true" or "false".
    /// </summary>
    public static string ToLowerText(this bool value)
    {
        return value.ToString().ToLower();
    }

    /// <summary>
    /// The enum's type name is prefixed to its value name, so Color.Red becomes "Color.Red".
    /// </summary>
    public static string EnumToText(this Enum value)
    {
        return string.Format("{0}.{1}", value.GetType().Name, value);
    }

    /// <summary>
    /// The type checks run in order and the first match wins. For example, 5 becomes "5" and true
    /// becomes "true". Any other type returns null, which callers must handle.
    /// </summary>
    public static string ToText(this object value)
    {
        if (value == null)
        {
            return "null";
        }
        if (value is int)
        {
            return ((int)value).ToInvariantText();
        }
        if (value is double)
        {
            return ((double)value).DoubleToText();
        }
        if (value is string)
        {
            return ((string)value).Quote();
        }
        if (value is bool)
        {
            return ((bool)value).ToLowerText();
        }
        if (value is Enum)
        {
            return ((Enum)value).EnumToText();
        }
        if (value is IColorText)
        {
            return ((IColorText)value).ToCode();
        }
        return null;
    }
}

/// <summary>
/// Holds a reference to the caller's array plus a start and length, without copying. ToString
/// builds a string from exactly length characters beginning at start.
/// </summary>
internal readonly struct CharSpan
{
    public CharSpan(char[] chars, int start, int length)
    {
        this.chars = chars;
        this.start = start;
        this.length = length;
    }

    public char[] Chars()
    {
        return this.chars;
    }

    public int Start()
    {
        return this.start;
    }

    public int Length()
    {
        return this.length;
    }

    public override string ToString()
    {
        return new string(this.chars, this.start, this.length);
    }

    public char this[int index]
    {
        get
        {
            return this.chars[index];
        }
    }

    private readonly char[] chars;

    private readonly int start;

    private readonly int length;
}
