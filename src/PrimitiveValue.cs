using System;
using System.Globalization;
using System.Numerics;

/// <summary>
/// A JSON value that is not a container: a number, string, boolean, date, bytes, null and so on.
/// </summary>
internal class PrimitiveValue : Node2, IComparable<PrimitiveValue>
{
    private readonly object value;

    private readonly JTokenType type;

    public PrimitiveValue(object value, JTokenType type)
    {
        this.value = value;
        this.type = type;
    }

    public PrimitiveValue(PrimitiveValue other) : this(other.value, other.type)
    {
    }

    public override JTokenType Type => type;

    public object GetValue()
    {
        return value;
    }

    public int CompareTo(PrimitiveValue other)
    {
        // Any value sorts after null.
        if (other == null)
        {
            return 1;
        }
        // Only this value's kind is used; the other's kind is not checked here.
        return Compare(type, value, other.value);
    }

    /// <summary>
    /// Equal when both are the same kind and compare as equal.
    /// </summary>
    public bool Equals(PrimitiveValue other)
    {
        if (other == null)
        {
            return false;
        }
        // Unlike CompareTo, equality also requires the same kind.
        return ReferenceEquals(this, other) || (type == other.type && Compare(type, value, other.value) == 0);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as PrimitiveValue);
    }

    public override int GetHashCode()
    {
        return value == null ? 0 : value.GetHashCode();
    }

    /// <summary>
    /// Orders two values of the given kind; null sorts first. Numbers compare by value whatever
    /// their type, strings ordinally, bytes by length then content.
    /// </summary>
    internal static int Compare(JTokenType kind, object first, object second)
    {
        // Reference equality also covers both being null.
        if (first == second)
        {
            return 0;
        }
        if (second == null)
        {
            return 1;
        }
        if (first == null)
        {
            return -1;
        }
        switch (kind)
        {
            case JTokenType.Integer:
            case JTokenType.Float:
                // The non-BigInteger side goes through decimal, so a double beyond decimal range
                // or NaN makes Convert.ToDecimal throw OverflowException.
                if (first is BigInteger || second is BigInteger)
                {
                    return ToBigInteger(first).CompareTo(ToBigInteger(second));
                }
                // Decimal keeps integers up to 28 digits exact, where double would merge
                // neighbouring longs above 2^53.
                if (NumericChecks.IsNumeric(first) && NumericChecks.IsNumeric(second))
                {
                    return Convert.ToDecimal(first, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(second, CultureInfo.InvariantCulture));
                }
                // For everything else both sides go through double.
                return Convert.ToDouble(first, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(second, CultureInfo.InvariantCulture));
            case JTokenType.Comment:
            case JTokenType.String:
            case JTokenType.Raw:
                // Ordinal comparison, so "B" sorts before "a" (66 before 97).
                return string.CompareOrdinal(Convert.ToString(first, CultureInfo.InvariantCulture), Convert.ToString(second, CultureInfo.InvariantCulture));
            case JTokenType.Boolean:
                return Convert.ToBoolean(first, CultureInfo.InvariantCulture).CompareTo(Convert.ToBoolean(second, CultureInfo.InvariantCulture));
            case JTokenType.Date:
                // A DateTime mixed with a DateTimeOffset becomes an offset by its Kind: Utc takes
                // offset zero, Local and Unspecified take the local offset.
                if (first is DateTimeOffset || second is DateTimeOffset)
                {
                    return ToOffset(first).CompareTo(ToOffset(second));
                }
                // Two DateTime values compare by ticks alone, ignoring Kind.
                return ((DateTime)first).CompareTo((DateTime)second);
            case JTokenType.Bytes:
                // The values must be of the CLR type the kind implies, or the cast throws
                // InvalidCastException.
                return NameHelper.CompareBytes((byte[])first, (byte[])second);
            case JTokenType.Guid:
                return ((Guid)first).CompareTo((Guid)second);
            case JTokenType.Uri:
                return string.CompareOrdinal(((Uri)first).ToString(), ((Uri)second).ToString());
            case JTokenType.TimeSpan:
                return ((TimeSpan)first).CompareTo((TimeSpan)second);
            default:
                // Container kinds and other kinds not listed here cannot be compared.
                throw new ArgumentOutOfRangeException(nameof(kind), kind, "Unexpected value kind to compare.");
        }
    }

    private static BigInteger ToBigInteger(object number)
    {
        // The decimal step drops the fraction, so 2.7 becomes 2.
        return number is BigInteger big ? big : new BigInteger(Convert.ToDecimal(number, CultureInfo.InvariantCulture));
    }

    private static DateTimeOffset ToOffset(object date)
    {
        return date is DateTimeOffset offset ? offset : new DateTimeOffset((DateTime)date);
    }

    /// <summary>
    /// The value object is shared by the copy, not duplicated; a byte array is the same array.
    /// </summary>
    internal override Node2 Clone()
    {
        return new PrimitiveValue(this);
    }
}
