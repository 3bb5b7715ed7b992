using System;
using System.Collections.Generic;

/// <summary>
/// Two values used together as one key.
/// </summary>
internal readonly struct TypeNamePair<T1, T2> : IEquatable<TypeNamePair<T1, T2>>
{
    internal readonly T1 AssemblyName;

    internal readonly T2 TypeName;

    public TypeNamePair(T1 first, T2 second)
    {
        AssemblyName = first;
        TypeName = second;
    }

    public bool Equals(TypeNamePair<T1, T2> other)
    {
        return EqualityComparer<T1>.Default.Equals(AssemblyName, other.AssemblyName) && EqualityComparer<T2>.Default.Equals(TypeName, other.TypeName);
    }

    public override bool Equals(object obj)
    {
        return obj is TypeNamePair<T1, T2> other && Equals(other);
    }

    public override int GetHashCode()
    {
        return (AssemblyName == null ? 0 : AssemblyName.GetHashCode()) ^ (TypeName == null ? 0 : TypeName.GetHashCode());
    }
}
