using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Collection helpers of the JSON copy.
/// </summary>
internal static class CollectionHelper
{
    public static T[] EmptyArray<T>()
    {
        return EmptyHolder<T>.Value;
    }

    public static void AddRange<T>(IList<T> list, IEnumerable<T> items)
    {
        foreach (T item in items)
        {
            list.Add(item);
        }
    }

    /// <summary>
    /// A public constructor of the collection type that takes its items, as a sequence of
    /// collectionItemType or, failing that, as constructorArgumentType; null when there is none.
    /// </summary>
    public static ConstructorInfo ResolveCollectionConstructor(Type collectionType, Type collectionItemType, Type constructorArgumentType)
    {
        Type sequenceType = typeof(IEnumerable<>).MakeGenericType(collectionItemType);
        ConstructorInfo match = null;
        foreach (ConstructorInfo constructor in collectionType.GetConstructors(BindingFlags.Public | BindingFlags.Instance))
        {
            ParameterInfo[] parameters = constructor.GetParameters();
            if (parameters.Length != 1)
            {
                continue;
            }
            if (sequenceType == parameters[0].ParameterType)
            {
                return constructor;
            }
            if (match == null && constructorArgumentType != null && parameters[0].ParameterType.IsAssignableFrom(constructorArgumentType))
            {
                match = constructor;
            }
        }
        return match;
    }

    private static class EmptyHolder<T>
    {
        public static readonly T[] Value = new T[0];
    }
}
