/*
 * Describes a component type: it holds per-type settings, a member collection built in the
 * constructor and a second one built on first use, and answers whether the type counts as visible.
 * IsEffectivelyVisible computes its answer from Origin and the members of Cache once and then
 * caches it, so both should be set before the first call. CreateUninitialized checks reflection
 * permission and then builds an instance of the underlying type without running any constructor.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security;

internal sealed class ComponentDescriptor : TypeDescriptorBase
{
    private readonly MemberCollection cache;
    private MemberCollection lazyCache;
    private bool? isEffectivelyVisible;
    private Type targetType;
    internal bool isComponent;

    public ComponentDescriptor(Type type) : base(type)
    {
        Kind = DescriptorKind.Component;
        cache = new MemberCollection(GetUnderlyingType());
    }

    public MemberSerialization Parent { get; set; }

    public MissingMemberHandling? Anchor { get; set; }

    public Required? Origin { get; set; }

    public NullValueHandling? Limit { get; set; }

    public MemberCollection Cache
    {
        get { return cache; }
    }

    public MemberCollection LazyCache
    {
        get
        {
            // Created on first read only, so descriptors that never touch LazyCache allocate no
            // second collection.
            if (lazyCache == null)
            {
                lazyCache = new MemberCollection(GetUnderlyingType());
            }

            return lazyCache;
        }
    }

    public ValueAccessor<object> Handlers { get; set; }

    internal ValueAccessor<object> ExtraHandlers { get; set; }

    public BindingInfo Binder { get; set; }

    public ContextInfo Context { get; set; }

    public Type TargetType
    {
        get { return targetType; }
        set
        {
            targetType = value;
            // Recomputed on every assignment so isComponent always matches the current TargetType;
            // assigning null gives false.
            isComponent = value != null && typeof(Node2).IsAssignableFrom(value);
        }
    }

    public Func<string, string> Formatter { get; set; }

    internal bool IsEffectivelyVisible()
    {
        if (!isEffectivelyVisible.HasValue)
        {
            isEffectivelyVisible = false;
            if (Origin.GetValueOrDefault() != 0)
            {
                isEffectivelyVisible = true;
            }
            else
            {
                foreach (MemberDescriptor member in Cache)
                {
                    // A member of kind 0 counts only if its format carries the Visible flag; a
                    // member of any other kind makes the type visible at once.
                    if (member.GetMemberKind() == 0)
                    {
                        OutputFormat? format = member.GetFormat();
                        if (!format.HasValue || (format.Value & OutputFormat.Visible) != OutputFormat.Visible)
                        {
                            continue;
                        }
                    }

                    isEffectivelyVisible = true;
                    break;
                }
            }
        }

        return isEffectivelyVisible.GetValueOrDefault();
    }

    [SecuritySafeCritical]
    internal object CreateUninitialized()
    {
        // When reflection is not permitted, a ProxyException naming the type is thrown and no
        // object is created.
        if (!DelegateFactory.HasReflectionPermission())
        {
            throw new ProxyException(MessageFormatter.FormatWith(StringTable.Lookup(1354086773), CultureInfo.InvariantCulture, GetUnderlyingType()));
        }

        return FormatterServices.GetUninitializedObject(GetUnderlyingType());
    }
}
