/*
 * Wrapper holding one signed byte, tagged ValueKind.SByte. SetValue narrows boxed numbers into it.
 * Merge copies another wrapper's value and target type into this instance. Clone makes a separate
 * wrapper with the same value and target type.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class SByteValue : ObjectWrapper
{
    /// <summary>
    /// The stored value; every setter path ends in the SignedValue(sbyte) overload.
    /// </summary>
    private sbyte signedValue;

    public SByteValue() : base(ValueKind.SByte)
    {
    }

    public sbyte SignedValue()
    {
        return signedValue;
    }

    public void SignedValue(sbyte value)
    {
        signedValue = value;
    }

    [SpecialName]
    public override object GetValue()
    {
        return SignedValue();
    }

    [SpecialName]
    public override void SetValue(object value)
    {
        // Each is-test must match the exact boxed type, because unboxing to a different numeric
        // type throws; each branch unboxes first, then narrows.
        if (value is byte)
        {
            // When overflow checking is off, narrowing keeps only the low 8 bits, so byte 200
            // becomes -56.
            SignedValue((sbyte)(byte)value);
        }
        else if (value is short)
        {
            SignedValue((sbyte)(short)value);
        }
        else if (value is int)
        {
            SignedValue((sbyte)(int)value);
        }
        else if (value is long)
        {
            SignedValue((sbyte)(long)value);
        }
        else if (value is ushort)
        {
            SignedValue((sbyte)(ushort)value);
        }
        else if (value is uint)
        {
            SignedValue((sbyte)(uint)value);
        }
        else if (value is ulong)
        {
            SignedValue((sbyte)(ulong)value);
        }
        else if (value is float)
        {
            // Float and double values are truncated toward zero before narrowing, so 3.9 becomes
            // 3.
            SignedValue((sbyte)(float)value);
        }
        else if (value is double)
        {
            SignedValue((sbyte)(double)value);
        }
        else
        {
            // Other types, such as decimal or string, go through Convert.ToSByte, which throws
            // OverflowException when out of range instead of wrapping.
            SignedValue(Convert.ToSByte(value));
        }
    }

    public override ObjectWrapper Clone()
    {
        SByteValue obj = new SByteValue();
        obj.SignedValue(signedValue);
        obj.SetTargetType(GetTargetType());
        return obj;
    }

    public override ObjectWrapper Merge(ObjectWrapper rhs)
    {
        // The target type is taken from rhs before the kind switch, so it changes even if the
        // switch then throws.
        SetTargetType(rhs.GetTargetType());
        // Each case casts rhs to the wrapper class paired with that kind; a mismatched class
        // throws InvalidCastException.
        switch (rhs.GetKind())
        {
            case ValueKind.Boolean:
                SignedValue(Convert.ToSByte(((BoolOption)rhs).Flag()));
                break;
            case ValueKind.SByte:
                SignedValue(((SByteValue)rhs).SignedValue());
                break;
            case ValueKind.Enum:
                SignedValue(Convert.ToSByte(((EnumBox)rhs).Target));
                break;
            case ValueKind.Byte:
                SignedValue((sbyte)((ByteValue)rhs).GetValue6());
                break;
            case ValueKind.Char:
                SignedValue((sbyte)((Int64Value)rhs).Value());
                break;
            case ValueKind.Int32:
                SignedValue((sbyte)((IntValueBox)rhs).Value());
                break;
            case ValueKind.Int16:
                SignedValue((sbyte)((Int16Value)rhs).UnsignedValue());
                break;
            case ValueKind.UInt32:
                SignedValue((sbyte)((UIntValue)rhs).GetValue7());
                break;
            case ValueKind.Int64:
                SignedValue((sbyte)((LongValue)rhs).Value());
                break;
            case ValueKind.UInt64:
                SignedValue((sbyte)((ULongValue)rhs).GetValue3());
                break;
            case ValueKind.Object:
                SignedValue(Convert.ToSByte(((CktNode)rhs).Value()));
                break;
            case ValueKind.IntPtr:
                SignedValue((sbyte)(int)((IntPtrValue)rhs).Value());
                break;
            case ValueKind.Single:
                SignedValue((sbyte)((FloatValue)rhs).Value());
                break;
            case ValueKind.Double:
                SignedValue((sbyte)((DoubleValue)rhs).GetValue2());
                break;
            default:
                // An unlisted kind leaves the value unchanged, but the target type has already
                // been replaced.
                throw new ArgumentOutOfRangeException();
        }

        // Returns this same instance, now modified, not a copy.
        return this;
    }
}
