using System.Collections.Generic;
using System.Xml.Linq;

/// <summary>
/// Wraps an XContainer, whose child nodes are wrapped on first request and kept until a child is
/// added; Create picks the wrapper that fits any XObject.
/// </summary>
internal class NodeFactory : NodeAdapter
{
    private List<IXmlAttributeContainer> children;

    public NodeFactory(XContainer container) : base(container)
    {
    }

    private XContainer GetContainer()
    {
        return (XContainer)WrappedObject();
    }

    public override List<IXmlAttributeContainer> Children()
    {
        if (children == null)
        {
            if (!HasChildNodes())
            {
                children = EmptyLists.Nodes;
            }
            else
            {
                children = new List<IXmlAttributeContainer>();
                foreach (XNode node in GetContainer().Nodes())
                {
                    children.Add(Create(node));
                }
            }
        }
        return children;
    }

    protected virtual bool HasChildNodes()
    {
        return GetContainer().LastNode != null;
    }

    public override IXmlAttributeContainer Parent()
    {
        if (GetContainer().Parent == null)
        {
            return null;
        }
        return Create(GetContainer().Parent);
    }

    /// <summary>
    /// The child must be a wrapper made by this family; its XObject is added to the container.
    /// </summary>
    public override IXmlAttributeContainer AddChild(IXmlAttributeContainer child)
    {
        GetContainer().Add(((NodeAdapter)child).WrappedObject());
        children = null;
        return child;
    }

    internal static IXmlAttributeContainer Create(XObject node)
    {
        switch (node)
        {
            case XDocument document:
                return new XmlDocumentBuilder(document);
            case XElement element:
                return new XmlElementNode(element);
            case XContainer container:
                return new NodeFactory(container);
            case XProcessingInstruction instruction:
                return new ProcessingInstructionNode(instruction);
            case XComment comment:
                return new CommentNode(comment);
            case XAttribute attribute:
                return new XmlAttributeNode(attribute);
            case XDocumentType documentType:
                return new XmlDocumentTypeNode(documentType);
            default:
                return new NodeAdapter(node);
        }
    }
}
