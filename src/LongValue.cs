/*
 * Holds one 64-bit signed integer in an ObjectWrapper whose kind is fixed as ValueKind.Int64 by
 * the constructor chain. SetValue converts a boxed object by its runtime type. Merge converts
 * another wrapper's value by the kind it reports, casting the wrapper to the class matched to that
 * kind. Clone copies the number and target type into a new instance.
 */
using System;

internal sealed partial class LongValue : ObjectWrapper
{
    private long number;

    public LongValue() : base(ValueKind.Int64)
    {
    }

    public LongValue(long value) : this()
    {
        Value(value);
    }

    public long Value()
    {
        return number;
    }

    public void Value(long value)
    {
        number = value;
    }

    public override object GetValue()
    {
        return Value();
    }

    public override void SetValue(object value)
    {
        // Unsigned and floating inputs use explicit casts instead of Convert.ToInt64. In an
        // unchecked context the cast wraps a ulong above long.MaxValue to a negative number and
        // truncates a fraction toward zero (2.7 gives 2), where Convert.ToInt64 would throw on
        // overflow and round.
        switch (value)
        {
            case ulong _:
                Value((long)(ulong)value);
                break;
            case float _:
                Value((long)(float)value);
                break;
            case double _:
                Value((long)(double)value);
                break;
            default:
                // All other types, strings included, go through Convert.ToInt64, which throws when
                // the value can't be converted; a null value gives 0.
                Value(Convert.ToInt64(value));
                break;
        }
    }

    public override ObjectWrapper Clone()
    {
        LongValue clone = new LongValue();
        clone.Value(number);
        clone.SetTargetType(GetTargetType());
        return clone;
    }

    public override ObjectWrapper Merge(ObjectWrapper _value)
    {
        // The target type is copied before the kind is checked, so it changes even when the kind
        // is unsupported and the switch throws.
        SetTargetType(_value.GetTargetType());
        switch (_value.GetKind())
        {
            case ValueKind.Boolean:
                Value(Convert.ToByte(((BoolOption)_value).Flag()));
                break;
            case ValueKind.Byte:
                Value(((ByteValue)_value).GetValue6());
                break;
            case ValueKind.Char:
                Value(((Int64Value)_value).Value());
                break;
            case ValueKind.Int32:
                Value(((IntValueBox)_value).Value());
                break;
            case ValueKind.SByte:
                Value(((SByteValue)_value).SignedValue());
                break;
            case ValueKind.Int16:
                Value(((Int16Value)_value).UnsignedValue());
                break;
            case ValueKind.UInt32:
                Value(((UIntValue)_value).GetValue7());
                break;
            case ValueKind.Int64:
                Value(((LongValue)_value).Value());
                break;
            case ValueKind.UInt64:
                Value((long)((ULongValue)_value).GetValue3());
                break;
            case ValueKind.Enum:
                Value(Convert.ToInt64(((EnumBox)_value).Target));
                break;
            case ValueKind.Object:
                Value(Convert.ToInt64(((CktNode)_value).Value()));
                break;
            case ValueKind.IntPtr:
                Value((long)((IntPtrValue)_value).Value());
                break;
            case ValueKind.UIntPtr:
                Value((long)(ulong)((NativeIntValue)_value).GetValue4());
                break;
            case ValueKind.Single:
                Value((long)((FloatValue)_value).Value());
                break;
            case ValueKind.Double:
                Value((long)((DoubleValue)_value).GetValue2());
                break;

            default:
                // An unlisted kind throws here and leaves the number unchanged.
                throw new ArgumentOutOfRangeException();
        }

        // Merge changes and returns this same instance rather than a new wrapper.
        return this;
    }
}
