/*
 * Adapts an XmlElement to the IXmlElement and IXmlAttributeContainer interfaces, passing each call
 * to the wrapped element.
 */
using System.Xml;

internal sealed class XmlElementAdapter : XmlNodeWrapper, IXmlElement, IXmlAttributeContainer
{
	private readonly XmlElement element;

	public XmlElementAdapter(XmlElement xmlElement)
		: base(xmlElement)
	{
		element = xmlElement;
	}

	public void AttachAttribute(IXmlAttributeContainer attribute)
	{
		// The argument must be an XmlNodeWrapper around an XmlAttribute, or the casts throw.
		element.SetAttributeNode((XmlAttribute)((XmlNodeWrapper)attribute).GetWrappedNode());
	}

	public string GetPrefix(string namespaceUri)
	{
		return element.GetPrefixOfNamespace(namespaceUri);
	}

	public bool IsEmpty()
	{
		return element.IsEmpty;
	}
}
