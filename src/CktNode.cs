using System;

/// <summary>
/// The object slot of the value wrappers: holds any value or reference as it is, so a merge takes
/// the other wrapper's value whatever its kind.
/// </summary>
internal sealed class CktNode : ObjectWrapper
{
    private object stored;

    public CktNode() : base(ValueKind.Object)
    {
    }

    public object Value()
    {
        return stored;
    }

    public void Value(object value)
    {
        stored = value;
    }

    public override object GetValue()
    {
        return Value();
    }

    public override void SetValue(object value)
    {
        Value(value);
    }

    public override ObjectWrapper Merge(ObjectWrapper other)
    {
        SetTargetType(other.GetTargetType());
        Value(other.GetValue());
        return this;
    }

    public override ObjectWrapper Clone()
    {
        CktNode copy = new CktNode();
        copy.Value(stored);
        copy.SetTargetType(GetTargetType());
        return copy;
    }
}
