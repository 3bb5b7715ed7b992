using System;

/// <summary>
/// The array slot of the value wrappers (type code 11 of ValueKindTable.GetKind): holds an array reference, which a
/// clone shares.
/// </summary>
internal sealed class ArrayWrapper : ObjectWrapper
{
    private Array values;

    public ArrayWrapper() : base(11)
    {
    }

    public Array Values()
    {
        return values;
    }

    public void Values(Array array)
    {
        values = array;
    }

    public override object GetValue()
    {
        return Values();
    }

    public override void SetValue(object value)
    {
        // Throws if the object is not an array.
        Values((Array)value);
    }

    public override ObjectWrapper Merge(ObjectWrapper other)
    {
        SetTargetType(other.GetTargetType());
        switch (other.GetKind())
        {
            case 11:
                Values(((ArrayWrapper)other).Values());
                break;
            case ValueKind.Object:
                Values((Array)((CktNode)other).Value());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return this;
    }

    public override ObjectWrapper Clone()
    {
        ArrayWrapper copy = new ArrayWrapper();
        copy.Values(values);
        copy.SetTargetType(GetTargetType());
        return copy;
    }
}
