#pragma warning disable
using System;

internal sealed class TypeBinding : t
{
	public TypeBinding(Type type) : base(type)
	{
		// Marks this binding with the Type kind.
		this.buc = apf.Type;
	}
}
