using System;
using System.Reflection;

/// <summary>
/// Makes delegates that create objects, call methods and read or write members, so reflection is
/// done once per member rather than on every use.
/// </summary>
internal abstract class MemberAccessorFactory
{
    public abstract ValueAccessor<object> CreateMethodFactory(MethodBase method);

    public abstract Func<T> CreateDefaultFactory<T>(Type type);

    public abstract InvokerDelegate<T, object> CreateMethodCall<T>(MethodBase method);

    public abstract Func<T, object> CreateMemberGetter<T>(MemberInfo member);

    public abstract Action<T, object> CreateMemberSetter<T>(MemberInfo member);
}
