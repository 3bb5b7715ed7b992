using System;

/// <summary>
/// Wraps a double; merges take the same kinds as FloatValue.
/// </summary>
internal sealed class DoubleValue : ObjectWrapper
{
    private double value;

    public DoubleValue() : base(ValueKind.Double)
    {
    }

    public double GetValue2()
    {
        return value;
    }

    public void SetValue(double newValue)
    {
        value = newValue;
    }

    public override object GetValue()
    {
        return GetValue2();
    }

    public override void SetValue(object newValue)
    {
        SetValue(Convert.ToDouble(newValue));
    }

    public override ObjectWrapper Clone()
    {
        // The copy keeps the value and target type; the kind comes from the constructor.
        DoubleValue clone = new DoubleValue();
        clone.SetValue(value);
        clone.SetTargetType(GetTargetType());
        return clone;
    }

    public override ObjectWrapper Merge(ObjectWrapper other)
    {
        // The target type is taken before the kind is checked.
        SetTargetType(other.GetTargetType());
        switch (other.GetKind())
        {
            case ValueKind.Double:
                SetValue(((DoubleValue)other).GetValue2());
                break;
            case ValueKind.Int32:
                SetValue(((IntValueBox)other).Value());
                break;
            case ValueKind.Object:
                SetValue(Convert.ToDouble(((CktNode)other).Value()));
                break;
            case ValueKind.Int64:
                // Longs above 2^53 in size round to the nearest double.
                SetValue(((LongValue)other).Value());
                break;
            case ValueKind.SByte:
                SetValue(((SByteValue)other).SignedValue());
                break;
            case ValueKind.Int16:
                SetValue(((Int16Value)other).UnsignedValue());
                break;
            case ValueKind.UInt32:
                SetValue(((UIntValue)other).GetValue7());
                break;
            case ValueKind.Byte:
                SetValue(((ByteValue)other).GetValue6());
                break;
            case ValueKind.UInt64:
                SetValue(((ULongValue)other).GetValue3());
                break;
            case ValueKind.Char:
                SetValue(((Int64Value)other).Value());
                break;
            case ValueKind.Single:
                SetValue(((FloatValue)other).Value());
                break;
            case ValueKind.Enum:
                SetValue(Convert.ToDouble(((EnumBox)other).Target));
                break;
            // Any kind not listed throws, leaving the value as it was but the target type already
            // replaced.
            default:
                throw new ArgumentOutOfRangeException();
        }
        return this;
    }
}
