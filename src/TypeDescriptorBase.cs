using System;

/// <summary>
/// How one type is written and read: the type itself, the type created when reading it (an
/// interface is read into a concrete class) and its kind.
/// </summary>
internal abstract class TypeDescriptorBase
{
    private readonly Type underlyingType;

    private Type createdType;

    protected TypeDescriptorBase(Type underlyingType)
    {
        Guard.RequireNotNull(underlyingType, nameof(underlyingType));
        this.underlyingType = underlyingType;
        createdType = underlyingType;
    }

    public DescriptorKind Kind { get; protected set; }

    /// <summary>
    /// True when a read value cannot be filled in place and must be built whole.
    /// </summary>
    public bool IsReadOnlyOrFixedSize { get; protected set; }

    public Type GetUnderlyingType()
    {
        return underlyingType;
    }

    public Type GetCreatedType()
    {
        return createdType;
    }

    public void SetCreatedType(Type value)
    {
        createdType = value;
    }
}
