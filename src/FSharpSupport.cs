using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Builds F# immutable maps, which have no parameterless constructor, from the F# core assembly
/// the map type comes from.
/// </summary>
internal sealed class FSharpSupport
{
    private static FSharpSupport instance;

    private readonly Assembly coreAssembly;

    private FSharpSupport(Assembly coreAssembly)
    {
        this.coreAssembly = coreAssembly;
    }

    public static void EnsureInitialized(Assembly coreAssembly)
    {
        if (instance == null)
        {
            instance = new FSharpSupport(coreAssembly);
        }
    }

    public static FSharpSupport GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// A creator that takes the key and value pairs and returns the map holding them.
    /// </summary>
    public ValueAccessor<object> CreateMap(Type keyType, Type valueType)
    {
        Type tupleType = typeof(Tuple<,>).MakeGenericType(keyType, valueType);
        Type mapType = coreAssembly.GetType("Microsoft.FSharp.Collections.FSharpMap`2").MakeGenericType(keyType, valueType);
        ConstructorInfo constructor = mapType.GetConstructor(new[] { typeof(IEnumerable<>).MakeGenericType(tupleType) });
        return args =>
        {
            IList tuples = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(tupleType));
            foreach (object pair in (IEnumerable)args[0])
            {
                Type pairType = pair.GetType();
                tuples.Add(Activator.CreateInstance(tupleType, pairType.GetProperty("Key").GetValue(pair, null), pairType.GetProperty("Value").GetValue(pair, null)));
            }
            return constructor.Invoke(new object[] { tuples });
        };
    }
}
