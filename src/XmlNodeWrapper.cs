/*
 * Adapts a System.Xml node to IXmlAttributeContainer, exposing its name, value, namespace, parent,
 * children and attributes as wrappers. Child and attribute lists are built on first request and
 * cached. AppendChild drops both caches, so the next request rebuilds them from the live node, and
 * Wrap picks the wrapper type for each node.
 */
using System.Collections.Generic;
using System.Xml;

internal class XmlNodeWrapper : IXmlAttributeContainer
{
	private readonly XmlNode _node;

	/// <summary>
	/// Null until GetChildren first runs; nodes with no children share EmptyLists.Nodes.
	/// </summary>
	private List<IXmlAttributeContainer> _children;

	private List<IXmlAttributeContainer> _attributes;

	public XmlNodeWrapper(XmlNode node)
	{
		_node = node;
	}

	public object GetWrappedNode()
	{
		return _node;
	}

	public XmlNodeType NodeType()
	{
		return _node.NodeType;
	}

	/// <summary>
	///     Get Name of Current Node
	/// </summary>
	public virtual string GetName()
	{
		return _node.LocalName;
	}

	public List<IXmlAttributeContainer> GetChildren()
	{
		if (_children == null)
		{
			if (!_node.HasChildNodes)
			{
				_children = EmptyLists.Nodes;
			}
			else
			{
				_children = new List<IXmlAttributeContainer>(_node.ChildNodes.Count);
				foreach (XmlNode childNode in _node.ChildNodes)
				{
					_children.Add(Wrap(childNode));
				}
			}
		}
		return _children;
	}

	protected virtual bool HasChildren()
	{
		return _node.HasChildNodes;
	}

	/// <summary>
	/// Elements, declarations and doctypes get their own adapters; every other node type,
	/// attributes and text included, gets a plain XmlNodeWrapper.
	/// </summary>
	internal static IXmlAttributeContainer Wrap(XmlNode node)
	{
		switch (node.NodeType)
		{
		case XmlNodeType.Element:
			return new XmlElementAdapter((XmlElement)node);
		case XmlNodeType.XmlDeclaration:
			return new XmlDeclarationWrapper((XmlDeclaration)node);
		case XmlNodeType.DocumentType:
			return new XmlDoctypeNode((XmlDocumentType)node);
		default:
			return new XmlNodeWrapper(node);
		}
	}

	public List<IXmlAttributeContainer> GetAttributes()
	{
		if (_attributes == null)
		{
			if (!HasAttributes())
			{
				_attributes = EmptyLists.Nodes;
			}
			else
			{
				_attributes = new List<IXmlAttributeContainer>(_node.Attributes.Count);
				foreach (XmlAttribute attribute in _node.Attributes)
				{
					_attributes.Add(Wrap(attribute));
				}
			}
		}
		return _attributes;
	}

	private bool HasAttributes()
	{
		XmlElement val = default(XmlElement);
		// Elements answer directly; any other node counts as having attributes only when its
		// Attributes collection exists and is non-empty.
		if ((val = (_node as XmlElement)) != null)
		{
			return val.HasAttributes;
		}
		return _node.Attributes?.Count > 0;
	}

	public IXmlAttributeContainer GetParent()
	{
		XmlAttribute val = default(XmlAttribute);
		XmlNode ownerElement;
		// An attribute's parent is its owner element, since the DOM gives attributes no
		// ParentNode. Each call builds a new wrapper, and a node with no parent returns null.
		if ((val = (_node as XmlAttribute)) == null)
		{
			XmlNode parentNode = _node.ParentNode;
			ownerElement = parentNode;
		}
		else
		{
			ownerElement = val.OwnerElement;
		}
		XmlNode val2 = ownerElement;
		if (val2 == null)
		{
			return null;
		}
		return Wrap(val2);
	}

	public string GetValue()
	{
		return _node.Value;
	}

	public void SetValue(string value)
	{
		_node.Value = value;
	}

	public IXmlAttributeContainer AppendChild(IXmlAttributeContainer child)
	{
		// The child must be an XmlNodeWrapper or a subclass, since its underlying node is appended
		// directly; any other implementation fails the cast.
		XmlNodeWrapper xMLToTree = (XmlNodeWrapper)child;
		_node.AppendChild(xMLToTree._node);
		_children = null;
		_attributes = null;
		return child;
	}

	public string NamespaceUri()
	{
		return _node.NamespaceURI;
	}
}
