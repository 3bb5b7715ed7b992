/*
 * An attribute that records a type plus optional arguments, both read back through getters; at
 * most one may be applied per target.
 */
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Struct, AllowMultiple = false)]
internal sealed class TypeArgsAttribute : Attribute
{
	private readonly Type attributeType;

	private readonly object[] arguments;

	/// <summary>
	/// A null type throws ArgumentNullException before anything is stored.
	/// </summary>
	public TypeArgsAttribute(Type type)
	{
		if (type == null)
		{
			throw new ArgumentNullException(StringTable.Lookup(1354064672));
		}
		attributeType = type;
	}

	/// <summary>
	/// Chains to the one-argument constructor so the null check runs first.
	/// </summary>
	public TypeArgsAttribute(Type type, params object[] arguments)
		: this(type)
	{
		this.arguments = arguments;
	}

	public Type GetAttributeType()
	{
		return attributeType;
	}

	public object[] GetArguments()
	{
		return arguments;
	}
}
