/*
 * Describes a dictionary type for conversion code. The constructor finds the key and value types
 * through IDictionary<,>, then IReadOnlyDictionary<,>, then a non-generic fallback. It swaps
 * interface types for a concrete created type and records whether a bridge is needed. Creators for
 * the parameterized constructor, the DictionaryWrapper and a plain Dictionary are built on first
 * use and then cached in fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

internal sealed class DictionaryContract : ContainerContractBase
{
    private Func<string, string> nameResolver;
    private readonly Type keyType;
    private readonly Type valueType;
    private TypeDescriptorBase adapter;
    private readonly Type dictionaryDefinition;
    private Type wrapperType;
    private ValueAccessor<object> wrapperCreator;
    private Func<object> dictionaryCreator;
    private readonly bool requiresBridge;
    private readonly ConstructorInfo parameterizedConstructor;
    private ValueAccessor<object> defaultCreator;
    private ValueAccessor<object> parameterizedCreator;
    private bool populated;

    public DictionaryContract(Type underlyingType) : base(underlyingType)
    {
        Kind = DescriptorKind.Dictionary;
        Type keyType, valueType;
        // IDictionary<,> is tested first, so a type implementing both interfaces takes this branch
        // and is only read-only if it derives from ReadOnlyDictionary<,>.
        if (TypeUtils.ImplementsGenericDefinition(underlyingType, typeof(IDictionary<,>), out dictionaryDefinition))
        {
            keyType = dictionaryDefinition.GetGenericArguments()[0];
            valueType = dictionaryDefinition.GetGenericArguments()[1];
            // When the created type is the interface itself, for example IDictionary<string,int>,
            // it becomes Dictionary<string,int> so that an instance can be constructed.
            if (ReflectionHelper.IsGenericType(GetCreatedType()) && GetCreatedType().GetGenericTypeDefinition() == typeof(IDictionary<,>))
            {
                SetCreatedType(typeof(Dictionary<,>).MakeGenericType(keyType, valueType));
            }
            else if (ReflectionHelper.IsGenericType(underlyingType) && underlyingType.GetGenericTypeDefinition().FullName == StringTable.Lookup(1354087561))
            {
                requiresBridge = true;
            }
            IsReadOnlyOrFixedSize = TypeUtils.InheritsGenericDefinition(underlyingType, typeof(ReadOnlyDictionary<,>));
        }
        else if (TypeUtils.ImplementsGenericDefinition(underlyingType, typeof(IReadOnlyDictionary<,>), out dictionaryDefinition))
        {
            keyType = dictionaryDefinition.GetGenericArguments()[0];
            valueType = dictionaryDefinition.GetGenericArguments()[1];
            // As above, IReadOnlyDictionary<string,int> becomes ReadOnlyDictionary<string,int>.
            if (ReflectionHelper.IsGenericType(GetCreatedType()) && GetCreatedType().GetGenericTypeDefinition() == typeof(IReadOnlyDictionary<,>))
            {
                SetCreatedType(typeof(ReadOnlyDictionary<,>).MakeGenericType(keyType, valueType));
            }
            IsReadOnlyOrFixedSize = true;
        }
        else
        {
            // The helper may leave either type null, and then the constructor search below is
            // skipped.
            TypeUtils.GetDictionaryKeyValueTypes(GetCreatedType(), out keyType, out valueType);
            if (GetCreatedType() == typeof(IDictionary))
            {
                SetCreatedType(typeof(Dictionary<object, object>));
            }
        }

        if (keyType != null && valueType != null)
        {
            // Finds a constructor on the underlying type that takes KeyValuePair<K,V> items or an
            // IDictionary<K,V>. It becomes a delegate only when GetParameterizedCreator is first
            // called.
            parameterizedConstructor = CollectionHelper.ResolveCollectionConstructor(
                GetUnderlyingType(),
                typeof(KeyValuePair<,>).MakeGenericType(keyType, valueType),
                typeof(IDictionary<,>).MakeGenericType(keyType, valueType));
            // Only when no constructor was found and the type's short name matches the looked-up
            // string, the F# support is initialised for the type's assembly and asked for a map
            // creator.
            if (!HasCreator() && underlyingType.Name == StringTable.Lookup(1354087426))
            {
                FSharpSupport.EnsureInitialized(ReflectionHelper.GetAssembly(underlyingType));
                parameterizedCreator = FSharpSupport.GetInstance().CreateMap(keyType, valueType);
            }
        }

        // Any type not implementing non-generic IDictionary needs a bridge, whatever the branches
        // above decided.
        if (!typeof(IDictionary).IsAssignableFrom(GetUnderlyingType()))
        {
            requiresBridge = true;
        }

        // The fields are filled only here, from the locals set above. The resolver check below
        // reads them through GetKeyType and GetValueType, so it must come after these assignments.
        this.keyType = keyType;
        this.valueType = valueType;

        Type resolvedType;
        ValueAccessor<object> resolvedCreator;
        // A successful resolve overrides the created type and any creator found earlier, and marks
        // the contract read-only or fixed size.
        if (GetKeyType() != null && GetValueType() != null && GenericTypeResolver.TryResolvePairArg(underlyingType, GetKeyType(), GetValueType(), out resolvedType, out resolvedCreator))
        {
            SetCreatedType(resolvedType);
            parameterizedCreator = resolvedCreator;
            IsReadOnlyOrFixedSize = true;
        }
    }

    public Func<string, string> GetNameResolver()
    {
        return nameResolver;
    }

    public void SetNameResolver(Func<string, string> value)
    {
        nameResolver = value;
    }

    public Type GetKeyType()
    {
        return keyType;
    }

    public Type GetValueType()
    {
        return valueType;
    }

    internal TypeDescriptorBase GetAdapter()
    {
        return adapter;
    }

    internal void SetAdapter(TypeDescriptorBase value)
    {
        adapter = value;
    }

    internal bool GetRequiresBridge()
    {
        return requiresBridge;
    }

    /// <summary>
    /// A creator set in the constructor is returned as it is. Otherwise the stored constructor is
    /// compiled once and cached. When neither exists, the result is null.
    /// </summary>
    internal ValueAccessor<object> GetParameterizedCreator()
    {
        if (parameterizedCreator == null && parameterizedConstructor != null)
        {
            parameterizedCreator = DelegateFactory.GetProvider().CreateMethodFactory(parameterizedConstructor);
        }
        return parameterizedCreator;
    }

    public ValueAccessor<object> GetDefaultCreator()
    {
        return defaultCreator;
    }

    public void SetDefaultCreator(ValueAccessor<object> value)
    {
        defaultCreator = value;
    }

    public bool GetPopulated()
    {
        return populated;
    }

    public void SetPopulated(bool value)
    {
        populated = value;
    }

    internal bool HasCreator()
    {
        // Inside the constructor the populated flag is still false, so there only the creator and
        // the constructor count.
        return GetPopulated() || parameterizedCreator != null || parameterizedConstructor != null;
    }

    /// <summary>
    /// Builds and caches a factory for DictionaryWrapper&lt;K,V&gt; from its constructor that takes
    /// the generic dictionary interface found earlier, then wraps the given object. Both key and
    /// value types must be non-null for MakeGenericType to succeed.
    /// </summary>
    internal IWrappedDictionary CreateWrapper(object dictionary)
    {
        if (wrapperCreator == null)
        {
            wrapperType = typeof(DictionaryWrapper<,>).MakeGenericType(GetKeyType(), GetValueType());
            ConstructorInfo constructor = wrapperType.GetConstructor(new Type[] { dictionaryDefinition });
            wrapperCreator = DelegateFactory.GetProvider().CreateMethodFactory(constructor);
        }
        return (IWrappedDictionary)wrapperCreator.Invoke(new object[] { dictionary });
    }

    internal IDictionary CreateDictionary()
    {
        if (dictionaryCreator == null)
        {
            // Missing key or value types fall back to object, so a non-generic dictionary yields
            // Dictionary<object, object>.
            Type dictionaryType = typeof(Dictionary<,>).MakeGenericType(GetKeyType() ?? typeof(object), GetValueType() ?? typeof(object));
            dictionaryCreator = DelegateFactory.GetProvider().CreateDefaultFactory<object>(dictionaryType);
        }
        return (IDictionary)dictionaryCreator.Invoke();
    }
}
