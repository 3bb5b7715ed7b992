using System.Xml;

/// <summary>
/// A node of an XML tree, whichever XML classes stand behind it.
/// </summary>
internal interface IXmlAttributeContainer
{
    XmlNodeType NodeType();
}
