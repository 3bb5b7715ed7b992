using System;

/// <summary>
/// The contract of a type that holds other values: a dictionary, collection or dynamic object.
/// </summary>
internal abstract class ContainerContractBase : TypeDescriptorBase
{
    protected ContainerContractBase(Type underlyingType) : base(underlyingType)
    {
    }
}
