using System;

/// <summary>
/// The decimal slot of the value wrappers (type code 22 of ValueKindTable.GetKind). Decimal is no IL primitive, so
/// the number wrappers refuse to merge it and it merges only another decimal slot.
/// </summary>
internal sealed class DecimalValue : ObjectWrapper
{
    private decimal number;

    public DecimalValue() : base(22)
    {
    }

    public decimal Value()
    {
        return number;
    }

    public void Value(decimal value)
    {
        number = value;
    }

    public override object GetValue()
    {
        return Value();
    }

    public override void SetValue(object value)
    {
        Value(Convert.ToDecimal(value));
    }

    public override ObjectWrapper Merge(ObjectWrapper other)
    {
        SetTargetType(other.GetTargetType());
        if (other.GetKind() != 22)
        {
            throw new ArgumentOutOfRangeException();
        }
        Value(((DecimalValue)other).Value());
        return this;
    }

    public override ObjectWrapper Clone()
    {
        DecimalValue copy = new DecimalValue();
        copy.Value(number);
        copy.SetTargetType(GetTargetType());
        return copy;
    }
}
