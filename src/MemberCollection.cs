using System;
using System.Collections.ObjectModel;

/// <summary>
/// The member descriptors of one type, by name.
/// </summary>
internal sealed class MemberCollection : KeyedCollection<string, MemberDescriptor>
{
    private readonly Type type;

    public MemberCollection(Type type) : base(StringComparer.Ordinal)
    {
        Guard.RequireNotNull(type, nameof(type));
        this.type = type;
    }

    public Type GetDescribedType() => type;

    protected override string GetKeyForItem(MemberDescriptor item)
    {
        return item.GetName();
    }
}
