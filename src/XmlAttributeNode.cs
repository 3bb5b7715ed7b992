/*
 * Adapts an XAttribute to NodeAdapter: Name is its local name, Key its namespace name, and Value
 * and SetName read and write the attribute's value.
 */
using System.Xml.Linq;

internal sealed class XmlAttributeNode : NodeAdapter
{
	public XmlAttributeNode(XAttribute attribute) : base(attribute)
	{
	}

	private XAttribute GetAttribute() => (XAttribute)WrappedObject();

	public override string Value() => GetAttribute().Value;

	public override void SetName(string value)
	{
		GetAttribute().Value = value;
	}

	public override string Name() => GetAttribute().Name.LocalName;

	public override string Key() => GetAttribute().Name.NamespaceName;

	public override IXmlAttributeContainer Parent()
	{
		// An attribute not attached to an element has no parent, giving null.
		if (GetAttribute().Parent == null)
			return null;

		return NodeFactory.Create(GetAttribute().Parent);
	}
}
