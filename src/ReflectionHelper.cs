using System;
using System.Reflection;

/// <summary>
/// Type questions the JSON copy asks.
/// </summary>
internal static class ReflectionHelper
{
    public static bool IsValueType(Type type)
    {
        // True for enums and Nullable of T as well.
        return type.IsValueType;
    }

    public static bool IsVisible(Type type)
    {
        // False for a public type nested inside a non-public one.
        return type.IsVisible;
    }

    public static Type GetBaseType(Type type)
    {
        // Null for object and for interfaces.
        return type.BaseType;
    }

    public static MemberTypes MemberType(MemberInfo member)
    {
        return member.MemberType;
    }

    public static bool IsGenericType(Type type)
    {
        return type.IsGenericType;
    }

    public static Assembly GetAssembly(Type type)
    {
        return type.Assembly;
    }

    public static bool IsEnumType(Type type)
    {
        return type.IsEnum;
    }
}
