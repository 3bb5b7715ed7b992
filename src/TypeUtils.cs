using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Questions about generic types: which generic interface or base a type takes, and with what
/// arguments.
/// </summary>
internal static class TypeUtils
{
    public static bool ImplementsGenericDefinition(Type type, Type genericInterfaceDefinition)
    {
        return ImplementsGenericDefinition(type, genericInterfaceDefinition, out Type implementing);
    }

    /// <summary>
    /// True when the type is, or implements, the generic interface; implementing gives the closed
    /// interface found.
    /// </summary>
    public static bool ImplementsGenericDefinition(Type type, Type genericInterfaceDefinition, out Type implementing)
    {
        if (type.IsInterface && type.IsGenericType && type.GetGenericTypeDefinition() == genericInterfaceDefinition)
        {
            implementing = type;
            return true;
        }
        foreach (Type candidate in type.GetInterfaces())
        {
            if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == genericInterfaceDefinition)
            {
                implementing = candidate;
                return true;
            }
        }
        implementing = null;
        return false;
    }

    /// <summary>
    /// True when the type or one of its base classes is a closed form of the generic class.
    /// </summary>
    public static bool InheritsGenericDefinition(Type type, Type genericClassDefinition)
    {
        for (Type current = type; current != null; current = current.BaseType)
        {
            if (current.IsGenericType && current.GetGenericTypeDefinition() == genericClassDefinition)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The key and value types of a dictionary type; both null for the non-generic IDictionary.
    /// </summary>
    public static void GetDictionaryKeyValueTypes(Type dictionaryType, out Type keyType, out Type valueType)
    {
        if (ImplementsGenericDefinition(dictionaryType, typeof(IDictionary<,>), out Type generic))
        {
            Type[] arguments = generic.GetGenericArguments();
            keyType = arguments[0];
            valueType = arguments[1];
            return;
        }
        if (typeof(IDictionary).IsAssignableFrom(dictionaryType))
        {
            keyType = null;
            valueType = null;
            return;
        }
        throw new ProxyException(MessageFormatter.FormatWith("Type {0} is not a dictionary.", System.Globalization.CultureInfo.InvariantCulture, dictionaryType));
    }
}
