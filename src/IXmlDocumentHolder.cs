/// <summary>
/// The document node of an XML tree, which creates the other nodes.
/// </summary>
internal interface IXmlDocumentHolder : IXmlAttributeContainer
{
}
