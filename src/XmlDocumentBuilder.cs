/// <summary>
/// Adapts an XDocument to the program's node interfaces. It creates detached XML nodes wrapped in
/// adapters and shows the XML declaration as a node, since the declaration is not one of the
/// XDocument's nodes. Declarations passed to AddChild replace the document's Declaration instead of
/// being added as children.
/// </summary>
internal sealed class XmlDocumentBuilder : NodeFactory, IXmlDocumentHolder, IXmlAttributeContainer
{
	
	public XmlDocumentBuilder(global::System.Xml.Linq.XDocument document) : base(document)
	{
	}

	private global::System.Xml.Linq.XDocument GetDocument() {
		return (global::System.Xml.Linq.XDocument)(this.WrappedObject());
	}

	/// <summary>
	/// Puts a declaration node first whenever the document has a declaration. The check on
	/// result[0] keeps it from being inserted twice.
	/// </summary>
	public override global::System.Collections.Generic.List<IXmlAttributeContainer> Children() {
		global::System.Collections.Generic.List<IXmlAttributeContainer> result = base.Children();
		
		if ((GetDocument().Declaration != null)) {
			if ((((result.Count == 0) || (result[0].NodeType() != global::System.Xml.XmlNodeType.XmlDeclaration)))) {
				result.Insert(0, new XmlDeclarationNode(GetDocument().Declaration));
			}
		}
		return result;
	}
	
	/// <summary>
	/// A document with only a declaration still counts as having children, matching Children.
	/// </summary>
	protected override bool HasChildNodes() {
		if ((base.HasChildNodes())) 
		{
			return true;
		}
		return (GetDocument().Declaration != null);
	}
	
	public IXmlAttributeContainer CreateComment(global::System.String content) {
		return new NodeAdapter(new global::System.Xml.Linq.XComment(content));
	}
	
	public IXmlAttributeContainer CreateText(global::System.String content) {
		return new NodeAdapter(new global::System.Xml.Linq.XText(content));
	}
	
	public IXmlAttributeContainer CreateCData(global::System.String content) {
		return new NodeAdapter(new global::System.Xml.Linq.XCData(content));
	}
	
	public IXmlAttributeContainer CreateTextNode(global::System.String content) {
		return new NodeAdapter(new global::System.Xml.Linq.XText(content));
	}
	
	public IXmlAttributeContainer CreateTextValue(global::System.String content) {
		return new NodeAdapter(new global::System.Xml.Linq.XText(content));
	}
	
	public IXmlAttributeContainer CreateDeclaration(global::System.String version, global::System.String encoding, global::System.String standalone) {
		return new XmlDeclarationNode(new global::System.Xml.Linq.XDeclaration(version, encoding, standalone));
	}
	
	public IXmlAttributeContainer CreateDocumentType(global::System.String name, global::System.String pubid, global::System.String sysid, global::System.String subset) {
		return new XmlDocumentTypeNode(new global::System.Xml.Linq.XDocumentType(name, pubid, sysid, subset));
	}
	
	public IXmlAttributeContainer CreateProcessingInstruction(global::System.String target, global::System.String data) {
		return new ProcessingInstructionNode(new global::System.Xml.Linq.XProcessingInstruction(target, data));
	}
	
	public IXmlElement CreateElement(global::System.String localname) {
		return new XmlElementNode(new global::System.Xml.Linq.XElement(localname));
	}
	
	public IXmlElement CreateElement(global::System.String qualifiedName, global::System.String namespaceUri) {
		// Only the part of the qualified name returned by NameHelper.GetSuffix becomes the local
		// name; the namespace comes from namespaceUri.
		return new XmlElementNode(new global::System.Xml.Linq.XElement(global::System.Xml.Linq.XName.Get(NameHelper.GetSuffix(qualifiedName), namespaceUri)));
	}

	public IXmlAttributeContainer CreateAttribute(global::System.String aname, global::System.String value)
	{
		return new XmlAttributeNode(new global::System.Xml.Linq.XAttribute(aname, value));
	}

	public IXmlAttributeContainer CreateQualifiedAttribute(global::System.String qualifiedName, global::System.String namespaceUri, global::System.String value)
	{
		global::System.Xml.Linq.XName name = global::System.Xml.Linq.XName.Get(NameHelper.GetSuffix(qualifiedName), namespaceUri);
		return new XmlAttributeNode(new global::System.Xml.Linq.XAttribute(name, value));
	}
	
	/// <summary>
	/// Returns null for a document without a root; otherwise it wraps the root in a new
	/// XmlElementNode on each call.
	/// </summary>
	public IXmlElement GetRootElement() {
		if ((GetDocument().Root != null)) 
		{
			return new XmlElementNode(GetDocument().Root);
		}
		return null;
	}
	
	/// <summary>
	/// A declaration replaces any existing XDocument.Declaration and is returned as given. All
	/// other nodes go to the base implementation.
	/// </summary>
	public override IXmlAttributeContainer AddChild(IXmlAttributeContainer value) {
		XmlDeclarationNode declaration = (value as XmlDeclarationNode);
		
		if ((declaration != null)) 
		{
			GetDocument().Declaration = declaration.GetDeclaration();
			return declaration;
		}
		return base.AddChild(value);
	}
}
