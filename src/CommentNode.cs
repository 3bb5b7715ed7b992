using System.Xml.Linq;

/// <summary>
/// Exposes an <see cref="XComment"/> as a node.
/// </summary>
internal sealed class CommentNode : NodeAdapter
{
    /// <summary>
    /// Reads the wrapped object through the base accessor; the cast throws if that object is not an
    /// XComment.
    /// </summary>
    private XComment GetComment()
    {
        var xml = (XComment)base.Children();

        return xml;
    }

    public override string Descendants()
    {
        return this.GetComment().Value;
    }

    public override void SetName(string value)
    {
        this.GetComment().Value = value;
    }

    /// <summary>
    /// A comment with no parent yields null rather than a container.
    /// </summary>
    public override IXmlAttributeContainer Children()
    {
        if (this.GetComment().Parent == null)
        {
            return null;
        }

        var option = NodeFactory.odq(this.GetComment().Parent);
        return option;
    }
}
