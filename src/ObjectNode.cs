using System.Collections.Generic;

/// <summary>
/// A JSON object: its children are its properties, in the order they were added; a name stands at
/// most once, and setting it again replaces the value.
/// </summary>
internal sealed class ObjectNode : ElementGroup
{
    public override JTokenType Type => JTokenType.Object;

    /// <summary>
    /// The value of the named property, or null when there is none.
    /// </summary>
    public override Node2 this[object key]
    {
        get
        {
            return Property(key as string)?.GetValue();
        }
    }

    public bool TryGetValue(string name, out Node2 value)
    {
        value = this[name];
        return value != null;
    }

    public void Add(string name, Node2 value)
    {
        Add(new NamedNode(name, value));
    }

    internal void Add(NamedNode property)
    {
        NamedNode existing = Property(property.GetName());
        if (existing != null)
        {
            existing.SetValue(property.GetValue());
            return;
        }
        AddChild(property);
    }

    private NamedNode Property(string name)
    {
        foreach (Node2 child in Children())
        {
            NamedNode property = (NamedNode)child;
            if (property.GetName() == name)
            {
                return property;
            }
        }
        return null;
    }

    /// <summary>
    /// Enumerating an object gives name and value pairs; as a node it gives its properties.
    /// </summary>
    public new IEnumerator<KeyValuePair<string, Node2>> GetEnumerator()
    {
        foreach (Node2 child in Children())
        {
            NamedNode property = (NamedNode)child;
            yield return new KeyValuePair<string, Node2>(property.GetName(), property.GetValue());
        }
    }

    internal override Node2 Clone()
    {
        return CloneChildrenInto(new ObjectNode());
    }
}
