/*
 * Wraps an XmlDocumentType so that its name, system ID, public ID and internal subset are read
 * straight from the underlying node. GetName instead returns a fixed string-table entry.
 */
using System.Xml;

internal sealed class XmlDoctypeNode : XmlNodeWrapper, IDocumentNode, IXmlAttributeContainer
{
    private readonly XmlDocumentType _documentType;

    public XmlDoctypeNode(XmlDocumentType documentType) : base(documentType)
    {
        _documentType = documentType;
    }

    public string Name => _documentType.Name;

    public string SystemId => _documentType.SystemId;

    public string PublicId => _documentType.PublicId;

    public string InternalSubset => _documentType.InternalSubset;

    public override string GetName() => StringTable.Lookup(1354070825);
}
