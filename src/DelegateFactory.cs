/*
 * Looks up serialization-related attributes on types and members, and builds instances of
 * converter and transform types through cached creator delegates. GetAttributeOf<T> searches an
 * associated metadata type first, then the type or member itself, then its interfaces.
 * s_creatorCache holds one creator delegate per type; that delegate either picks a constructor by
 * the runtime types of its arguments or calls a prebuilt default factory. The member-access
 * factory that builds these delegates is chosen by a permission check that runs once and keeps its
 * result in a static field.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

#nullable enable
internal static partial class DelegateFactory
{
    /// <summary>
    /// Stays null until the first HasReflectionPermission call, then holds that call's outcome for
    /// all later calls.
    /// </summary>
    private static bool? s_fullyTrusted;
    /// <summary>
    /// Filled on the first IsFullyTrustedDomain call and reused after that.
    /// </summary>
    private static bool? s_homogenous;
    /// <summary>
    /// Built on the first matching attribute, bound to that attribute's type and its single named
    /// member, and reused by later lookups.
    /// </summary>
    private static MemberBinder2? s_metadataTypeAccessor;
    /// <summary>
    /// GetCreator builds a type's delegate on its first request; later requests for the same type
    /// get that same delegate.
    /// </summary>
    private static readonly Memoizer<Type, Func<object?[]?, object>> s_creatorCache = new Memoizer<Type, Func<object?[]?, object>>(GetCreator);
    private static readonly Memoizer<Type, Type?> s_metadataTypeCache = new Memoizer<Type, Type?>(GetAssociatedMetadataType);

    public static T? GetCachedAttribute<T>(object attributeProvider) where T : Attribute
    {
        return CachedConverter<T>.ConvertValue(attributeProvider);
    }

    /// <summary>
    /// The out parameter is set even when false is returned. False comes back when there is no
    /// converter, when the converter's type matches one of three excluded full names or is the base
    /// TypeConverter itself; otherwise CanConvertTo(string) decides.
    /// </summary>
    public static bool HasStringConverter(Type type, out TypeConverter typeConverter)
    {
        typeConverter = TypeDescriptor.GetConverter(type);
        if (typeConverter != null)
        {
            Type converterType = typeConverter.GetType();
            if (!string.Equals(converterType.FullName, StringTable.Lookup(1354095275), StringComparison.Ordinal))
            {
                if (!string.Equals(converterType.FullName, StringTable.Lookup(1354095226), StringComparison.Ordinal) && !string.Equals(converterType.FullName, StringTable.Lookup(1354095177), StringComparison.Ordinal) && converterType != typeof(TypeConverter))
                {
                    return typeConverter.CanConvertTo(typeof(string));
                }
            }
        }
        return false;
    }

    public static DataContractAttribute? GetDataContract(Type type)
    {
        // Walks from the type up its base chain, and the first type carrying the attribute wins,
        // so a derived type's contract takes precedence over a base type's.
        for (Type? currentType = type; currentType != null; currentType = ReflectionHelper.GetBaseType(currentType))
        {
            DataContractAttribute? attribute = CachedConverter<DataContractAttribute>.ConvertValue(currentType);
            if (attribute != null)
            {
                return attribute;
            }
        }
        return null;
    }

    public static DataMemberAttribute? GetDataMember(MemberInfo memberInfo)
    {
        // Fields are read directly; every other member is cast to PropertyInfo, so any other
        // member kind throws InvalidCastException at the cast.
        if (ReflectionHelper.MemberType(memberInfo) == MemberTypes.Field)
        {
            return CachedConverter<DataMemberAttribute>.ConvertValue(memberInfo);
        }
        PropertyInfo propertyInfo = (PropertyInfo)memberInfo;
        DataMemberAttribute? result = CachedConverter<DataMemberAttribute>.ConvertValue(propertyInfo);
        // Only a virtual property without its own attribute is searched further: the declaring
        // type and then each base type are checked for a matching virtual property, and the loop
        // stops at the first attribute found.
        if (result == null && ReflectionHelper3.IsVirtual(propertyInfo))
        {
            for (Type? declaringType = propertyInfo.DeclaringType; result == null && declaringType != null; declaringType = ReflectionHelper.GetBaseType(declaringType))
            {
                PropertyInfo? baseProperty = (PropertyInfo?)ReflectionHelper3.FindMatchingMember(declaringType, propertyInfo);
                if (baseProperty != null && ReflectionHelper3.IsVirtual(baseProperty))
                {
                    result = CachedConverter<DataMemberAttribute>.ConvertValue(baseProperty);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The checks run in this order: an explicit ProtocolAttribute mode, then DataContract giving
    /// OptIn, then SerializableAttribute giving Fields unless ignored, and OptOut when none of them
    /// applies.
    /// </summary>
    public static MemberSerialization GetSerializationMode(Type type, bool ignoreSerializableAttribute)
    {
        ProtocolAttribute? protocolAttribute = GetCachedAttribute<ProtocolAttribute>(type);
        if (protocolAttribute != null)
        {
            return protocolAttribute.MemberSerialization;
        }
        if (GetDataContract(type) != null)
        {
            return MemberSerialization.OptIn;
        }
        if (!ignoreSerializableAttribute && GetAttributeOf(type))
        {
            return MemberSerialization.Fields;
        }
        return MemberSerialization.OptOut;
    }

    public static CustomConverter? CreateConverterFromAttribute(object attributeProvider)
    {
        TypeArgsAttribute? converterAttribute = GetCachedAttribute<TypeArgsAttribute>(attributeProvider);
        if (converterAttribute != null)
        {
            Func<object?[]?, object> creator = s_creatorCache.GetOrCreate(converterAttribute.GetAttributeType());
            if (creator != null)
            {
                // Arguments come from the attribute; when they are null, the creator uses the
                // type's default factory instead of matching a constructor.
                return (CustomConverter)creator(converterAttribute.GetArguments());
            }
        }
        return null;
    }

    public static CustomConverter CreateConverterInstance(Type converterType, object?[]? args)
    {
        return (CustomConverter)s_creatorCache.GetOrCreate(converterType)(args);
    }

    public static StringTransform CreateInstanceOf(Type transformType, object?[]? args)
    {
        return (StringTransform)s_creatorCache.GetOrCreate(transformType)(args);
    }

    public static StringTransform? ResolveCreator(AttributeBase attribute)
    {
        // The editor is created only once and stored on the attribute, and later calls return the
        // stored instance; null comes back only when nothing is stored and no EditorType is set.
        if (attribute.GetEditorHost() == null)
        {
            if (attribute.EditorType == null)
            {
                return null;
            }
            attribute.SetEditorHost(CreateInstanceOf(attribute.EditorType, attribute.EditorArguments));
        }
        return attribute.GetEditorHost();
    }

    /// <summary>
    /// Each type's closure is built once through s_creatorCache, so the default-constructor check
    /// and factory creation also happen once per type.
    /// </summary>
    private static Func<object?[]?, object> GetCreator(Type type)
    {
        FactoryClosure closure = new FactoryClosure();
        closure.targetType = type;
        // The default factory is built only when HasDefaultConstructor(type, false) holds. Otherwise the creator is
        // null and CreateInstance receives it as null.
        closure.creator = ReflectionHelper3.HasDefaultConstructor(closure.targetType, false) ? GetProvider().CreateDefaultFactory<object>(closure.targetType) : null;
        return new Func<object?[]?, object>(closure.CreateInstance);
    }

    private static Type? GetMetadataType(Type type)
    {
        return s_metadataTypeCache.GetOrCreate(type);
    }

    private static Type? GetAssociatedMetadataType(Type type)
    {
        // Inherited attributes are included, and the first whose full type name matches ends the
        // scan; its type is read by name, so any attribute class with that full name works.
        foreach (Attribute attribute in ReflectionHelper3.GetAttributes(type, null, true))
        {
            Type attributeType = attribute.GetType();
            if (string.Equals(attributeType.FullName, StringTable.Lookup(1354095127), StringComparison.Ordinal))
            {
                if (s_metadataTypeAccessor == null)
                {
                    s_metadataTypeAccessor = MemberBinder2.Create(attributeType, new string[] { StringTable.Lookup(1354095569) });
                }
                return (Type)s_metadataTypeAccessor.Get(attribute, StringTable.Lookup(1354095569));
            }
        }
        return null;
    }

    /// <summary>
    /// Order of precedence: associated metadata type, then the type itself, then each interface in
    /// GetInterfaces order; the first hit is returned.
    /// </summary>
    private static T? GetAttributeFromType<T>(Type type) where T : Attribute
    {
        T? attribute;
        Type? metadataType = GetMetadataType(type);
        if (metadataType != null)
        {
            attribute = ReflectionHelper3.GetAttribute<T>(metadataType, true);
            if ((object?)attribute != null)
            {
                return attribute;
            }
        }
        attribute = ReflectionHelper3.GetAttribute<T>(type, true);
        if ((object?)attribute != null)
        {
            return attribute;
        }
        foreach (Type @interface in type.GetInterfaces())
        {
            attribute = ReflectionHelper3.GetAttribute<T>(@interface, true);
            if ((object?)attribute != null)
            {
                return attribute;
            }
        }
        return default(T);
    }

    private static T? GetAttributeFromMember<T>(MemberInfo memberInfo) where T : Attribute
    {
        T? attribute;
        Type? metadataType = GetMetadataType(memberInfo.DeclaringType!);
        if (metadataType != null)
        {
            // A member is looked up on the metadata type by matching against the original member;
            // if there is no such member, the search moves on to the member itself.
            MemberInfo? metadataMember = ReflectionHelper3.FindMatchingMember(metadataType, memberInfo);
            if (metadataMember != null)
            {
                attribute = ReflectionHelper3.GetAttribute<T>(metadataMember, true);
                if ((object?)attribute != null)
                {
                    return attribute;
                }
            }
        }
        attribute = ReflectionHelper3.GetAttribute<T>(memberInfo, true);
        if ((object?)attribute != null)
        {
            return attribute;
        }
        if (memberInfo.DeclaringType != null)
        {
            // Interface members matching this member are tried last, in the order GetInterfaces
            // returns them.
            foreach (Type @interface in memberInfo.DeclaringType.GetInterfaces())
            {
                MemberInfo? interfaceMember = ReflectionHelper3.FindMatchingMember(@interface, memberInfo);
                if (interfaceMember != null)
                {
                    attribute = ReflectionHelper3.GetAttribute<T>(interfaceMember, true);
                    if ((object?)attribute != null)
                    {
                        return attribute;
                    }
                }
            }
        }
        return default(T);
    }

    public static bool IsNonSerialized(object provider)
    {
        // With inherit set to false, only an attribute declared directly on the provider counts.
        return ReflectionHelper3.GetAttribute<NonSerializedAttribute>(provider, false) != null;
    }

    public static bool GetAttributeOf(object provider)
    {
        return ReflectionHelper3.GetAttribute<SerializableAttribute>(provider, false) != null;
    }

    public static T? GetAttributeOf<T>(object provider) where T : Attribute
    {
        // Types and other members go through the metadata-aware searches; any other provider gets
        // a plain inherited lookup.
        Type? type = provider as Type;
        if ((object?)type != null)
        {
            return GetAttributeFromType<T>(type);
        }
        MemberInfo? memberInfo = provider as MemberInfo;
        if ((object?)memberInfo != null)
        {
            return GetAttributeFromMember<T>(memberInfo);
        }
        return ReflectionHelper3.GetAttribute<T>(provider, true);
    }

    [SecuritySafeCritical]
    public static bool HasReflectionPermission()
    {
        if (!s_fullyTrusted.HasValue)
        {
            // All five demands must pass for true; an exception from any of them gives false, and
            // either result is cached.
            try
            {
                new ReflectionPermission(ReflectionPermissionFlag.MemberAccess).Demand();
                new ReflectionPermission(ReflectionPermissionFlag.RestrictedMemberAccess).Demand();
                new SecurityPermission(SecurityPermissionFlag.SkipVerification).Demand();
                new SecurityPermission(SecurityPermissionFlag.UnmanagedCode).Demand();
                new SecurityPermission(PermissionState.Unrestricted).Demand();
                s_fullyTrusted = true;
            }
            catch (Exception)
            {
                s_fullyTrusted = false;
            }
        }
        return s_fullyTrusted.GetValueOrDefault();
    }

    public static bool IsFullyTrustedDomain()
    {
        if (!s_homogenous.HasValue)
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;
            // True only when the domain is both homogenous and fully trusted.
            s_homogenous = currentDomain.IsHomogenous && currentDomain.IsFullyTrusted;
        }

        return s_homogenous.GetValueOrDefault();
    }

    public static MemberAccessorFactory GetProvider()
    {
        // With reflection permission, accessors come from the dynamic-method factory; otherwise
        // the late-bound factory is used.
        if (HasReflectionPermission())
        {
            return DynamicMethodAccessorFactory.Instance();
        }
        return LateBoundAccessorFactory.Instance();
    }

    private sealed partial class FactoryClosure
    {
        public Type targetType = null!;
        public Func<object>? creator;

        /// <summary>
        /// With arguments, the constructor whose parameters take their types is called; without,
        /// the default factory. Neither found throws.
        /// </summary>
        internal object CreateInstance(object?[]? parameters)
        {
            if (parameters != null)
            {
                // A null argument counts as object, so {5, null} looks for a constructor taking
                // (Int32, Object); an empty array looks up the parameterless constructor directly
                // and does not use the cached creator.
                Type[] types = new Type[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    types[i] = parameters[i]?.GetType() ?? typeof(object);
                }
                ConstructorInfo? constructor = targetType.GetConstructor(types);
                if (constructor == null)
                {
                    throw new ProxyException(MessageFormatter.FormatWith("No matching parameterized constructor found for '{0}'.", System.Globalization.CultureInfo.InvariantCulture, targetType));
                }
                return GetProvider().CreateMethodFactory(constructor)(parameters);
            }
            // Reached only with null parameters; a type without a default constructor got a null
            // creator in GetCreator and throws here.
            if (creator == null)
            {
                throw new ProxyException(MessageFormatter.FormatWith("No parameterless constructor defined for '{0}'.", System.Globalization.CultureInfo.InvariantCulture, targetType));
            }
            return creator();
        }
    }
}
#nullable disable
