using System;

/// <summary>
/// The decimal slot of the value wrappers (type code 22 of gu.poa). Decimal is no IL primitive, so
/// the number wrappers refuse to merge it and it merges only another decimal slot.
/// </summary>
internal sealed class bf : ObjectWrapper
{
    private decimal number;

    public bf() : base(22)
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
        Value(((bf)other).Value());
        return this;
    }

    public override ObjectWrapper Clone()
    {
        bf copy = new bf();
        copy.Value(number);
        copy.SetTargetType(GetTargetType());
        return copy;
    }
}
