using System;
using System.Reflection;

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

    /// <summary>
    /// Splits "Type, Assembly" at the first comma outside brackets into the assembly name and the
    /// type name; with no such comma the assembly name is null.
    /// </summary>
    public static TypeNamePair<string, string> qqb(string fullyQualifiedTypeName)
    {
        int depth = 0;
        for (int i = 0; i < fullyQualifiedTypeName.Length; i++)
        {
            switch (fullyQualifiedTypeName[i])
            {
                case '[':
                    depth++;
                    break;
                case ']':
                    depth--;
                    break;
                case ',':
                    if (depth == 0)
                    {
                        return new TypeNamePair<string, string>(fullyQualifiedTypeName.Substring(i + 1).Trim(), fullyQualifiedTypeName.Substring(0, i).Trim());
                    }
                    break;
            }
        }
        return new TypeNamePair<string, string>(null, fullyQualifiedTypeName.Trim());
    }

    /// <summary>
    /// True when the type declares its own override of the named method of the base type.
    /// </summary>
    public static bool IsMethodOverridden(Type currentType, Type methodDeclaringType, string method)
    {
        foreach (MethodInfo info in currentType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (info.Name == method && info.DeclaringType != methodDeclaringType && info.GetBaseDefinition().DeclaringType == methodDeclaringType)
            {
                return true;
            }
        }
        return false;
    }
}
