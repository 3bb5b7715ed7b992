/// <summary>
/// A JSON array: its children are its items, in order.
/// </summary>
internal sealed class ArrayNode : ElementGroup
{
    public override JTokenType Type => JTokenType.Array;

    public override Node2 this[object key]
    {
        get
        {
            return ChildAt((int)key);
        }
    }

    public void Add(Node2 item)
    {
        AddChild(item ?? new PrimitiveValue(null, JTokenType.Null));
    }

    internal override Node2 Clone()
    {
        return CloneChildrenInto(new ArrayNode());
    }
}
