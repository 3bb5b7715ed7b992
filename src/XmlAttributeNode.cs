using System.Xml.Linq;

/// <summary>
/// Presents an XAttribute as a node. Here Descendants returns the attribute value, SetName sets it,
/// and Key returns the namespace.
/// </summary>
internal sealed class XmlAttributeNode : NodeAdapter
{
	private XAttribute GetAttribute() => (XAttribute)GetWrappedObject();

	public override string Descendants() => GetAttribute().Value;

	public override void SetName(string value)
	{
		GetAttribute().Value = value;
	}

	public override string LocalName() => GetAttribute().Name.LocalName;

	public override string Key() => GetAttribute().Name.NamespaceName;

	public override IXmlAttributeContainer Children()
	{
		// A detached attribute has no container, so this returns null.
		if (GetAttribute().Parent == null)
			return null;

		return NodeFactory.Create((XObject)GetAttribute().Parent);
	}
}
