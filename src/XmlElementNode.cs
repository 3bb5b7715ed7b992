using System.Xml.Linq;

/// <summary>
/// Wraps an XElement: a container node with a name and a namespace.
/// </summary>
internal sealed class XmlElementNode : NodeFactory, IXmlElement
{
    public XmlElementNode(XElement element) : base(element)
    {
    }

    private XElement GetElement()
    {
        return (XElement)WrappedObject();
    }

    public override string Name()
    {
        return GetElement().Name.LocalName;
    }

    public override string Key()
    {
        return GetElement().Name.NamespaceName;
    }
}
