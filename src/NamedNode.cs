/// <summary>
/// One property of an object: a name and the node that is its value (its only child).
/// </summary>
internal sealed class NamedNode : ElementGroup
{
    private readonly string name;

    public NamedNode(string name, Node2 value)
    {
        this.name = name;
        AddChild(value ?? new PrimitiveValue(null, JTokenType.Null));
    }

    public override JTokenType Type => JTokenType.Property;

    public string GetName()
    {
        return name;
    }

    public Node2 GetValue()
    {
        return ChildAt(0);
    }

    public void SetValue(Node2 value)
    {
        SetChild(0, value ?? new PrimitiveValue(null, JTokenType.Null));
    }

    internal override Node2 Clone()
    {
        return new NamedNode(name, GetValue().Clone());
    }
}
