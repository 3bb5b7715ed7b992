using System;

/// <summary>
/// The string slot of the value wrappers (type code 7 of ValueKindTable.GetKind); it merges only another string slot.
/// </summary>
internal sealed class StringValue : ObjectWrapper
{
    private string text;

    public StringValue() : base(7)
    {
    }

    public string Value()
    {
        return text;
    }

    public void Value(string value)
    {
        text = value;
    }

    public override object GetValue()
    {
        return Value();
    }

    public override void SetValue(object value)
    {
        // Throws if the object is not a string.
        Value((string)value);
    }

    public override ObjectWrapper Merge(ObjectWrapper other)
    {
        SetTargetType(other.GetTargetType());
        if (other.GetKind() != 7)
        {
            throw new ArgumentOutOfRangeException();
        }
        Value(((StringValue)other).Value());
        return this;
    }

    public override ObjectWrapper Clone()
    {
        StringValue copy = new StringValue();
        copy.Value(text);
        copy.SetTargetType(GetTargetType());
        return copy;
    }
}
