using System;

/// <summary>
/// Turns a node of the JSON tree into an object of the given type, for ObjectConverter.Convert.
/// </summary>
internal interface TypeResolver
{
    object ConvertNode(Node2 node, Type type, ReflectedTypeInfo typeInfo, ConversionOptions options);
}
