using System.Xml;
using System.Xml.Linq;

/// <summary>
/// Presents an XDeclaration, which is not an XObject, as a node of the tree.
/// </summary>
internal sealed class XmlDeclarationNode : NodeAdapter, IXmlWritable
{
    private readonly XDeclaration declaration;

    public XmlDeclarationNode(XDeclaration declaration) : base(null)
    {
        this.declaration = declaration;
    }

    public XDeclaration GetDeclaration()
    {
        return declaration;
    }

    public override XmlNodeType NodeType()
    {
        return XmlNodeType.XmlDeclaration;
    }
}
