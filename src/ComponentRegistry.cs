/// <summary>
/// Stores one class map per record type and finds the map for a type by walking up its base types.
/// Register first fills unset converters and header names, recursing into parameter and reference
/// maps, and then stores the map under the record type. That record type is the first generic
/// argument of the map's MemberMapper&lt;&gt; ancestor.
/// </summary>
internal sealed class ComponentRegistry {
    private readonly CsvConfiguration configuration;
    private readonly System.Collections.Generic.Dictionary<System.Type, ClassMapBase> maps = new System.Collections.Generic.Dictionary<System.Type, ClassMapBase>();
    public ComponentRegistry(CsvConfiguration configuration) {
        this.configuration = configuration;
    }
    [System.Runtime.CompilerServices.IndexerName("Item")]
    public ClassMapBase this[System.Type type] {
        // Looks up the exact type first and then each base type in turn, returning the first match
        // or null. For example, with a map registered only for Base, a lookup of Derived returns
        // the Base map.
        get {
            System.Type current = type;
            do {
                if (maps.ContainsKey(current)) {
                    return maps[current];
                }
                current = System.Reflection.IntrospectionExtensions.GetTypeInfo(current).BaseType;
            } while (!(current == null));
            return null;
        }
    }
    public MemberMapper<T> Find<T>() {
        // A null result passes through as null; a map found through a base type of T is not a
        // MemberMapper<T>, so the cast throws.
        return (MemberMapper<T>)(object)this[typeof(T)];
    }
    internal void Register(ClassMapBase map) {
        ApplyDefaults(map);
        System.Type recordType = System.Linq.Enumerable.First<System.Type>(FindMapperType(map.GetType()).GetGenericArguments());
        // Registering a second map for the same record type replaces the first.
        if (maps.ContainsKey(recordType)) {
            maps[recordType] = map;
            return;
        }
        maps.Add(recordType, map);
    }
    internal void Unregister(System.Type mapType) {
        // Only ClassMapBase subclasses have a MemberMapper<> ancestor from which a record type can
        // be read.
        if (!typeof(ClassMapBase).IsAssignableFrom(mapType)) {
            throw new System.ArgumentException(StringTable.Lookup(1354046408));
        }
        System.Type recordType = System.Linq.Enumerable.First<System.Type>(FindMapperType(mapType).GetGenericArguments());
        maps.Remove(recordType);
    }
    internal void Clear() {
        this.maps.Clear();
    }
    private System.Type FindMapperType(System.Type type) {
        // Recurses up the base types until it reaches the constructed MemberMapper<> type.
        if (System.Reflection.IntrospectionExtensions.GetTypeInfo(type).IsGenericType && type.GetGenericTypeDefinition() == typeof(MemberMapper<>)) {
            return type;
        }
        return this.FindMapperType(System.Reflection.IntrospectionExtensions.GetTypeInfo(type).BaseType);
    }
    /// <summary>
    /// Sets only values that are still unset, so anything configured on the map beforehand is kept.
    /// </summary>
    private void ApplyDefaults(ClassMapBase map) {
        foreach (BindingTarget memberMap in map.MemberMaps()) {
            // Member maps with no member cannot yield a type or name, so they are skipped.
            if (memberMap.Data().GetMember() == null) {
                continue;
            }
            if (memberMap.Data().GetHandler() == null) {
                memberMap.Data().SetHandler(configuration.ConverterCache().ResolveHandler(ReflectionHelper2.GetMemberType(memberMap.Data().GetMember())));
            }
            // An empty name list gets the member's own name as its single entry.
            if (memberMap.Data().GetRegistry().Count() == 0) {
                memberMap.Data().GetRegistry().Add(memberMap.Data().GetMember().Name);
            }
        }
        foreach (ServiceHost parameterMap in map.ParameterMaps()) {
            // Nested or fallback maps get their defaults from their own maps; only a plain
            // parameter gets a converter from its parameter type and its parameter name as its
            // display name.
            if (parameterMap.GetSecondaryService() != null) {
                this.ApplyDefaults(parameterMap.GetSecondaryService());
                continue;
            }
            if (parameterMap.GetFallbackProvider() != null) {
                this.ApplyDefaults(parameterMap.GetFallbackProvider().Builder().Owner());
            } else {
                if (parameterMap.GetPrimaryService().GetBinding() == null) {
                    parameterMap.GetPrimaryService().SetBinding(configuration.ConverterCache().ResolveHandler(parameterMap.GetPrimaryService().GetParameterInfo().ParameterType));
                }
                if (parameterMap.GetPrimaryService().GetDisplayName() == null) {
                    parameterMap.GetPrimaryService().SetDisplayName(parameterMap.GetPrimaryService().GetParameterInfo().Name);
                }
            }
        }
        foreach (MemberBinder referenceMap in map.ReferenceMaps()) {
            this.ApplyDefaults(referenceMap.GetBinding().GetOwner());
            // When a prefix function is configured, it receives the member's type and name, and
            // its result replaces the reference binding's name.
            if (configuration.GetReferenceHeaderPrefix() != null) {
                referenceMap.GetBinding().SetName(configuration.GetReferenceHeaderPrefix().Invoke(ReflectionHelper2.GetMemberType(referenceMap.GetBinding().GetMember()), referenceMap.GetBinding().GetMember().Name));
            }
        }
    }
}
