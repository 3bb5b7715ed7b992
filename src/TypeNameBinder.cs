/*
 * Serialization binder that maps an assembly and type name pair to a Type and maps a Type back to
 * its full names. Lookups go through a Memoizer keyed by the pair, so each pair is resolved once
 * by ResolveType. ResolveType loads the named assembly, looks up the type, and for generic names
 * parses the bracketed type arguments, resolving each one again through the same cache. Failures
 * raise CodedException with a message formatted from the string table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;

internal sealed class TypeNameBinder : SerializationBinder, ISerializationBinder
{
    /// <summary>
    /// ResolveType is the factory the cache calls for a pair it has not seen yet.
    /// </summary>
    private readonly Memoizer<TypeNamePair<string, string>, Type> typeCache;

    public TypeNameBinder()
    {
        this.typeCache = new Memoizer<TypeNamePair<string, string>, Type>(this.ResolveType);
    }

    /// <summary>
    /// Shared instance, so every user of it also shares one cache.
    /// </summary>
    internal static readonly TypeNameBinder Instance = new TypeNameBinder();

    private Type ResolveType(TypeNamePair<string, string> typeNamePair)
    {
        System.Reflection.Assembly assembly;
        string typeName;
        var assemblyName = typeNamePair.AssemblyName;
        typeName = typeNamePair.TypeName;
        if (assemblyName != null)
        {
            assembly = System.Reflection.Assembly.LoadWithPartialName(assemblyName);
            if (assembly == null)
                foreach (var loadedAssembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (loadedAssembly.FullName != assemblyName && loadedAssembly.GetName().Name != assemblyName)
                        continue;
                    assembly = loadedAssembly;
                    break;
                }

            if (assembly == null)
                throw new CodedException(MessageFormatter.FormatWith(StringTable.Lookup(1354086647), CultureInfo.InvariantCulture, assemblyName));
            var type = assembly.GetType(typeName);
            if (type == null)
            {
                // A backtick marks a generic arity in CLR type names; only such names get the
                // bracket parsing.
                if (typeName.IndexOf('`') >= 0)
                {
                    try
                    {
                        type = this.ResolveGenericType(typeName, assembly);
                    }
                    catch (Exception exception)
                    {
                        // Any failure while building the generic type, including a wrong argument
                        // count, is wrapped with the name and assembly.
                        throw new CodedException(MessageFormatter.FormatWith(StringTable.Lookup(1354086604), CultureInfo.InvariantCulture, typeName, assembly.FullName), exception);
                    }
                }

                // Still null after the generic attempt, for example when the name has no '[' or
                // the definition is missing.
                if (type == null)
                    throw new CodedException(MessageFormatter.FormatWith(StringTable.Lookup(1354086604), CultureInfo.InvariantCulture, typeName, assembly.FullName));
            }

            return type;
        }

        // Without an assembly name, Type.GetType is used, which returns null rather than throwing
        // when the type is not found.
        return Type.GetType(typeName);
    }

    private Type ResolveGenericType(string typeName, System.Reflection.Assembly assembly)
    {
        Type result = null;
        var openBracketIndex = typeName.IndexOf('[');
        if (openBracketIndex < 0)
            return result;
        // For "List`1[[System.Int32, mscorlib]]" the definition name is "List`1".
        var definitionName = typeName.Substring(0, openBracketIndex);
        var definition = assembly.GetType(definitionName);
        if (definition == null)
            return result;
        var typeArguments = new List<Type>();
        var depth = 0;
        var argumentStart = 0;
        // The last character, the outer closing bracket, is excluded from the scan.
        var endIndex = typeName.Length - 1;
        // Depth counts nested brackets: a '[' at depth 0 starts an argument, and the ']' that
        // brings depth back to 0 ends it. In the example the text between them, "System.Int32,
        // mscorlib", is one argument. Commas and other characters are passed over.
        for (var index = openBracketIndex + 1; index < endIndex; index++)
        {
            switch (typeName[index])
            {
                case '[':
                    if (depth == 0)
                        argumentStart = index + 1;
                    depth++;
                    continue;
                case ']':
                    break;
                default:
                    continue;
            }

            depth--;
            if (depth != 0)
                continue;
            // Each argument is split into a name pair and resolved through the cache, so nested
            // generic arguments recurse.
            var argumentName = ReflectionHelper3.SplitAssemblyQualifiedName(typeName.Substring(argumentStart, index - argumentStart));
            typeArguments.Add(this.GetTypeByName(argumentName));
        }

        // MakeGenericType requires one argument per generic parameter of the definition.
        result = definition.MakeGenericType(typeArguments.ToArray());
        return result;
    }

    private Type GetTypeByName(TypeNamePair<string, string> typeNamePair) => this.typeCache.GetOrCreate(typeNamePair);

    public override Type BindToType(string assemblyName, string typeName) => this.GetTypeByName(new TypeNamePair<string, string>(assemblyName, typeName));

    /// <summary>
    /// Produces the full assembly name and full type name, the inverse of the pair BindToType
    /// consumes.
    /// </summary>
    public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
    {
        assemblyName = serializedType.Assembly.FullName;
        typeName = serializedType.FullName;
    }
}
