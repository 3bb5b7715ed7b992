internal sealed class ComponentRegistry {
    private readonly CsvConfiguration configuration;
    private readonly System.Collections.Generic.Dictionary<System.Type, ClassMapBase> maps = new System.Collections.Generic.Dictionary<System.Type, ClassMapBase>();
    public ComponentRegistry(CsvConfiguration configuration) {
        this.configuration = configuration;
    }
    [System.Runtime.CompilerServices.IndexerName("Item")]
    public ClassMapBase this[System.Type type] {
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
    /// <summary>
    /// The cast throws if the map found belongs to a base type and is not a MemberMapper of T.
    /// </summary>
    public MemberMapper<T> Find<T>() {
        return (MemberMapper<T>)(object)this[typeof(T)];
    }
    /// <summary>
    /// Defaults are filled in before the map is stored. Registering again for the same record type
    /// replaces the earlier map.
    /// </summary>
    internal void Register(ClassMapBase map) {
        ApplyDefaults(map);
        // The record type is the first generic argument of the MemberMapper base the map derives
        // from.
        System.Type recordType = System.Linq.Enumerable.First<System.Type>(FindMapperType(map.GetType()).GetGenericArguments());
        if (maps.ContainsKey(recordType)) {
            maps[recordType] = map;
            return;
        }
        maps.Add(recordType, map);
    }
    internal void Unregister(System.Type mapType) {
        if (!typeof(ClassMapBase).IsAssignableFrom(mapType)) {
            throw new System.ArgumentException(StringTable.Lookup(1354046408));
        }
        System.Type recordType = System.Linq.Enumerable.First<System.Type>(FindMapperType(mapType).GetGenericArguments());
        maps.Remove(recordType);
    }
    internal void Clear() {
        this.maps.Clear();
    }
    /// <summary>
    /// Recurses up the base types; a type not derived from MemberMapper ends with a null base and
    /// then fails.
    /// </summary>
    private System.Type FindMapperType(System.Type type) {
        if (System.Reflection.IntrospectionExtensions.GetTypeInfo(type).IsGenericType && type.GetGenericTypeDefinition() == typeof(MemberMapper<>)) {
            return type;
        }
        return this.FindMapperType(System.Reflection.IntrospectionExtensions.GetTypeInfo(type).BaseType);
    }
    private void ApplyDefaults(ClassMapBase map) {
        foreach (BindingTarget memberMap in map.MemberMaps()) {
            // Members with no bound member are skipped, since both the converter and the default
            // name come from it.
            if (memberMap.Data().Member() == null) {
                continue;
            }
            if (memberMap.Data().TypeConverter() == null) {
                memberMap.Data().SetTypeConverter(configuration.ConverterCache().GetConverter(ReflectionHelper2.GetMemberType(memberMap.Data().Member())));
            }
            // A member with no header names gets its member name as the single header.
            if (memberMap.Data().Names().Count() == 0) {
                memberMap.Data().Names().Add(memberMap.Data().Member().Name);
            }
        }
        // Constructor and reference parameter maps get defaults recursively; only plain parameters
        // get a converter and name directly.
        foreach (ServiceHost parameterMap in map.ParameterMaps()) {
            if (parameterMap.ConstructorTypeMap() != null) {
                this.ApplyDefaults(parameterMap.ConstructorTypeMap());
                continue;
            }
            if (parameterMap.ReferenceMap() != null) {
                this.ApplyDefaults(parameterMap.ReferenceMap().Data().Mapping());
            } else {
                if (parameterMap.GetPrimaryService().TypeConverter() == null) {
                    parameterMap.GetPrimaryService().SetTypeConverter(configuration.ConverterCache().GetConverter(parameterMap.GetPrimaryService().Parameter().ParameterType));
                }
                if (parameterMap.GetPrimaryService().Name() == null) {
                    parameterMap.GetPrimaryService().SetName(parameterMap.GetPrimaryService().Parameter().Name);
                }
            }
        }
        // Referenced maps are filled first, then given a prefix from the member type and name.
        foreach (MemberBinder referenceMap in map.ReferenceMaps()) {
            this.ApplyDefaults(referenceMap.GetBinding().Mapping());
            if (configuration.ConverterCache() != null) {
                referenceMap.GetBinding().SetPrefix(configuration.ConverterCache().Invoke(ReflectionHelper2.GetMemberType(referenceMap.GetBinding().Member()), referenceMap.GetBinding().Member().Name));
            }
        }
    }
}
