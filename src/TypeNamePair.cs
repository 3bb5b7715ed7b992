using System;
using System.Collections.Generic;

/// <summary>
/// Two values used together as one key.
/// </summary>
internal readonly struct TypeNamePair<T1, T2> : IEquatable<TypeNamePair<T1, T2>>
{
    internal readonly T1 dkv;

    internal readonly T2 dkw;

    public TypeNamePair(T1 first, T2 second)
    {
        dkv = first;
        dkw = second;
    }

    public bool Equals(TypeNamePair<T1, T2> other)
    {
        return EqualityComparer<T1>.Default.Equals(dkv, other.dkv) && EqualityComparer<T2>.Default.Equals(dkw, other.dkw);
    }

    public override bool Equals(object obj)
    {
        return obj is TypeNamePair<T1, T2> other && Equals(other);
    }

    public override int GetHashCode()
    {
        return (dkv == null ? 0 : dkv.GetHashCode()) ^ (dkw == null ? 0 : dkw.GetHashCode());
    }
}
