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
    public static TypeNamePair<string, string> SplitAssemblyQualifiedName(string fullyQualifiedTypeName)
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

    /// <summary>
    /// True when the property's getter or setter is virtual.
    /// </summary>
    public static bool IsVirtual(PropertyInfo propertyInfo)
    {
        MethodInfo method = propertyInfo.GetGetMethod(true) ?? propertyInfo.GetSetMethod(true);
        return method != null && method.IsVirtual;
    }

    /// <summary>
    /// The member of the given type with the same name (and, for properties, the same index
    /// parameters) as memberInfo, or null.
    /// </summary>
    public static MemberInfo FindMatchingMember(Type targetType, MemberInfo memberInfo)
    {
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        if (memberInfo is PropertyInfo property)
        {
            Type[] types = Array.ConvertAll(property.GetIndexParameters(), p => p.ParameterType);
            return targetType.GetProperty(property.Name, all, null, property.PropertyType, types, null);
        }
        MemberInfo[] members = targetType.GetMember(memberInfo.Name, memberInfo.MemberType, all);
        return members.Length > 0 ? members[0] : null;
    }

    /// <summary>
    /// The attributes on a type, member, parameter or assembly, only those of attributeType when
    /// it is given.
    /// </summary>
    public static Attribute[] GetAttributes(object provider, Type attributeType, bool inherit)
    {
        Type wanted = attributeType ?? typeof(Attribute);
        switch (provider)
        {
            case Type type:
                return (Attribute[])type.GetCustomAttributes(wanted, inherit);
            case MemberInfo member:
                return Attribute.GetCustomAttributes(member, wanted, inherit);
            case ParameterInfo parameter:
                return Attribute.GetCustomAttributes(parameter, wanted, inherit);
            case Assembly assembly:
                return Attribute.GetCustomAttributes(assembly, wanted);
            case Module module:
                return Attribute.GetCustomAttributes(module, wanted, inherit);
            default:
                return (Attribute[])((ICustomAttributeProvider)provider).GetCustomAttributes(wanted, inherit);
        }
    }

    /// <summary>
    /// The first attribute of type T on the provider, or null.
    /// </summary>
    public static T GetAttribute<T>(object provider, bool inherit) where T : Attribute
    {
        Attribute[] attributes = GetAttributes(provider, typeof(T), inherit);
        return attributes.Length > 0 ? (T)attributes[0] : null;
    }

    /// <summary>
    /// Value types always have one; otherwise a parameterless constructor, public unless
    /// nonPublic allows others.
    /// </summary>
    public static bool HasDefaultConstructor(Type type, bool nonPublic)
    {
        if (type.IsValueType)
        {
            return true;
        }
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | (nonPublic ? BindingFlags.NonPublic : 0);
        return type.GetConstructor(flags, null, Type.EmptyTypes, null) != null;
    }

    public static bool CanReadMemberValue(MemberInfo member, bool nonPublic)
    {
        switch (member)
        {
            case FieldInfo field:
                return nonPublic || field.IsPublic;
            case PropertyInfo property:
                return property.CanRead && (nonPublic || property.GetGetMethod(false) != null);
            default:
                return false;
        }
    }

    /// <summary>
    /// Read-only fields count only with canSetReadOnly; constant fields never.
    /// </summary>
    public static bool CanSetMemberValue(MemberInfo member, bool nonPublic, bool canSetReadOnly)
    {
        switch (member)
        {
            case FieldInfo field:
                return !field.IsLiteral && (!field.IsInitOnly || canSetReadOnly) && (nonPublic || field.IsPublic);
            case PropertyInfo property:
                return property.CanWrite && (nonPublic || property.GetSetMethod(false) != null);
            default:
                return false;
        }
    }

    /// <summary>
    /// The type a field, property, event or method holds or returns.
    /// </summary>
    public static Type GetMemberUnderlyingType(MemberInfo member)
    {
        switch (member)
        {
            case FieldInfo field:
                return field.FieldType;
            case PropertyInfo property:
                return property.PropertyType;
            case EventInfo info:
                return info.EventHandlerType;
            case MethodInfo method:
                return method.ReturnType;
            default:
                throw new ArgumentException("Member must be a field, property, event or method.", nameof(member));
        }
    }
}
