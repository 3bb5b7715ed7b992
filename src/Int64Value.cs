using System;

/// <summary>
/// The char slot of the value wrappers (kind ValueKind.Char). Numbers are narrowed to 16 bits
/// unchecked, as Int16Value does.
/// </summary>
internal sealed class Int64Value : ObjectWrapper
{
    /// <summary>
    /// Holds one 16-bit char; the kind given to the base class is ValueKind.Char.
    /// </summary>
    private char number;

    public Int64Value() : base(ValueKind.Char)
    {
    }

    public char Value()
    {
        return number;
    }

    public void Value(char value)
    {
        number = value;
    }

    public override object GetValue()
    {
        return Value();
    }

    public override void SetValue(object value)
    {
        switch (value)
        {
            // In the default unchecked context a cast keeps the low 16 bits: int 65601 becomes 'A'
            // (65601 - 65536 = 65).
            case short s:
                Value((char)s);
                break;
            case int i:
                Value((char)i);
                break;
            case long l:
                Value((char)l);
                break;
            case uint u:
                Value((char)u);
                break;
            case ulong ul:
                Value((char)ul);
                break;
            // Casting a float or double drops the fraction, so 65.9 becomes 'A'.
            case float f:
                Value((char)f);
                break;
            case double d:
                Value((char)d);
                break;
            default:
                // Convert.ToChar throws for types it cannot convert, such as bool, or for a string
                // longer than one character.
                Value(Convert.ToChar(value));
                break;
        }
    }

    public override ObjectWrapper Clone()
    {
        Int64Value copy = new Int64Value();
        copy.Value(number);
        // The target type is copied too, so the clone converts to the same type.
        copy.SetTargetType(GetTargetType());
        return copy;
    }

    public override ObjectWrapper Merge(ObjectWrapper other)
    {
        // The target type is taken before the value, so it changes even when the kind below
        // throws.
        SetTargetType(other.GetTargetType());
        switch (other.GetKind())
        {
            case ValueKind.Boolean:
                // A bool becomes char 0 or 1.
                Value((char)Convert.ToByte(((BoolOption)other).Flag()));
                break;
            case ValueKind.Byte:
                Value((char)((ByteValue)other).GetValue6());
                break;
            case ValueKind.Char:
                Value(((Int64Value)other).Value());
                break;
            case ValueKind.Int32:
                Value((char)((IntValueBox)other).Value());
                break;
            case ValueKind.SByte:
                Value((char)((SByteValue)other).SignedValue());
                break;
            case ValueKind.Int16:
                Value((char)((Int16Value)other).UnsignedValue());
                break;
            case ValueKind.UInt32:
                Value((char)((UIntValue)other).GetValue7());
                break;
            case ValueKind.Int64:
                Value((char)((LongValue)other).Value());
                break;
            case ValueKind.UInt64:
                Value((char)((ULongValue)other).GetValue3());
                break;
            case ValueKind.Enum:
                // Convert.ToUInt16 throws OverflowException for enum values below 0 or above
                // 65535, unlike the wrapping casts.
                Value((char)Convert.ToUInt16(((EnumBox)other).Target));
                break;
            case ValueKind.Object:
                // Throws for a value Convert.ToChar cannot turn into a char.
                Value(Convert.ToChar(((CktNode)other).Value()));
                break;
            case ValueKind.IntPtr:
                Value((char)(int)((IntPtrValue)other).Value());
                break;
            case ValueKind.UIntPtr:
                Value((char)(uint)((NativeIntValue)other).GetValue4());
                break;
            case ValueKind.Single:
                Value((char)((FloatValue)other).Value());
                break;
            case ValueKind.Double:
                Value((char)((DoubleValue)other).GetValue2());
                break;
            default:
                // An unlisted kind throws here and leaves the char unchanged, although the target
                // type has already changed.
                throw new ArgumentOutOfRangeException();
        }
        // Returns the receiver, changed in place, so calls can chain.
        return this;
    }
}
