/*
 * Presents an XComment as a node: its text is read through Value, SetName writes the given string
 * into that same text, and Parent wraps the comment's parent through NodeFactory.
 */
using System.Xml.Linq;

/// <summary>
/// Exposes an <see cref="XComment"/> as a node.
/// </summary>
internal sealed class CommentNode : NodeAdapter
{
    public CommentNode(XComment comment) : base(comment)
    {
    }

    private XComment GetComment()
    {
        var xml = (XComment)this.WrappedObject();

        return xml;
    }

    public override string Value()
    {
        return this.GetComment().Value;
    }

    public override void SetName(string value)
    {
        this.GetComment().Value = value;
    }

    public override IXmlAttributeContainer Parent()
    {
        // A comment not placed inside any container has no parent, so null is returned without
        // calling NodeFactory.
        if (this.GetComment().Parent == null)
        {
            return null;
        }

        var option = NodeFactory.Create(this.GetComment().Parent);
        return option;
    }
}
