/*
 * Describes a Type, with its descriptor kind set to DescriptorKind.Type.
 */
#pragma warning disable
using System;

internal sealed class TypeBinding : TypeDescriptorBase
{
	public TypeBinding(Type type) : base(type)
	{
		this.Kind = DescriptorKind.Type;
	}
}
