using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

[Payload(0)]
[Scope(2)]
internal class NodeAdapter : IXmlAttributeContainer
{
	public NodeAdapter(XObject node)
	{
		this.node = node;
	}

	public object WrappedObject()
	{
		return this.node;
	}

	/// <summary>
	/// A null node reports XmlNodeType.None.
	/// </summary>
	public virtual XmlNodeType NodeType()
	{
		XObject xobject = this.node;
		if (xobject != null)
		{
			return xobject.NodeType;
		}
		return XmlNodeType.None;
	}

	/// <summary>
	/// The base adapter is read-only and empty: queries return null or a shared empty list, and
	/// changes throw. Subclasses override what their node supports.
	/// </summary>
	public virtual string Name()
	{
		return null;
	}

	public virtual List<IXmlAttributeContainer> Children()
	{
		return EmptyLists.Nodes;
	}

	public virtual List<IXmlAttributeContainer> Descendants()
	{
		return EmptyLists.Nodes;
	}

	public virtual IXmlAttributeContainer Parent()
	{
		return null;
	}

	public virtual string Value()
	{
		return null;
	}

	public virtual void SetName(string value)
	{
		throw new InvalidOperationException();
	}

	public virtual IXmlAttributeContainer AddChild(IXmlAttributeContainer child)
	{
		throw new InvalidOperationException();
	}

	public virtual string Key()
	{
		return null;
	}

	private readonly XObject node;
}
