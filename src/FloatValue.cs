/*
 * Holds a float and reports its kind as Single. Merge reads the number from another wrapper
 * according to its kind code, casting to the matching wrapper class. It stores the number as a
 * float, along with that wrapper's target type. Clone copies the value and the target type into a
 * new instance.
 */
using System;

internal sealed class FloatValue : ObjectWrapper
{
    private float value;

    public FloatValue() : base(ValueKind.Single)
    {
    }

    public float Value()
    {
        return value;
    }

    public void SetValue(float newValue)
    {
        value = newValue;
    }

    public override object GetValue()
    {
        return Value();
    }

    /// <summary>
    /// Convert.ToSingle parses strings with the current culture and throws for values it cannot
    /// convert.
    /// </summary>
    public override void SetValue(object newValue)
    {
        SetValue(Convert.ToSingle(newValue));
    }

    public override ObjectWrapper Clone()
    {
        FloatValue clone = new FloatValue();
        clone.SetValue(value);
        clone.SetTargetType(GetTargetType());
        return clone;
    }

    public override ObjectWrapper Merge(ObjectWrapper other)
    {
        // The target type is copied before the switch, so it is already replaced when an unlisted
        // kind code, such as 4, throws ArgumentOutOfRangeException.
        SetTargetType(other.GetTargetType());
        switch (other.GetKind())
        {
            case 0:
                // A double is narrowed here, so values beyond float range become infinity and
                // extra digits are rounded away.
                SetValue((float)((DoubleValue)other).GetValue2());
                break;
            case 1:
                SetValue(((IntValueBox)other).Value());
                break;
            case 2:
                SetValue((float)((CktNode)other).Value());
                break;
            case 3:
                SetValue(((LongValue)other).Value());
                break;
            case 5:
                SetValue(((SByteValue)other).SignedValue());
                break;
            case 6:
                SetValue(((Int16Value)other).UnsignedValue());
                break;
            case 9:
                SetValue(((UIntValue)other).GetValue7());
                break;
            case 14:
                SetValue(((ByteValue)other).GetValue6());
                break;
            case 19:
                SetValue(((ULongValue)other).GetValue3());
                break;
            case 20:
                SetValue(((Int64Value)other).Value());
                break;
            case 24:
                SetValue(((FloatValue)other).Value());
                break;
            case 25:
                SetValue(Convert.ToSingle(((EnumBox)other).Target));
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return this;
    }
}
