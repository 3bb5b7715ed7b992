/// <summary>
/// The document type node of an XML tree.
/// </summary>
internal interface IDocumentNode : IXmlAttributeContainer
{
}
