/// <summary>
/// A value holding JSON text as it stands, written out without change.
/// </summary>
internal class RawValueNode : PrimitiveValue
{
    public RawValueNode(object rawJson) : base(rawJson, JTokenType.Raw)
    {
    }

    public RawValueNode(RawValueNode other) : base(other)
    {
    }

    internal override Node2 Clone()
    {
        return new RawValueNode(this);
    }
}
