using System;

/// <summary>
/// Type and member questions the JSON copy asks through reflection.
/// </summary>
internal static class ReflectionHelper3
{
    /// <summary>
    /// Reference types and Nullable of T can hold null.
    /// </summary>
    public static bool AllowsNull(Type type)
    {
        return !type.IsValueType || IsNullableType(type);
    }

    public static bool IsNullableType(Type type)
    {
        return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
    }
}
