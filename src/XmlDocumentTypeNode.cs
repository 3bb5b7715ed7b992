using System.Xml.Linq;

/// <summary>
/// Wraps an XDocumentType.
/// </summary>
internal sealed class XmlDocumentTypeNode : NodeAdapter, IDocumentNode
{
    public XmlDocumentTypeNode(XDocumentType documentType) : base(documentType)
    {
    }
}
