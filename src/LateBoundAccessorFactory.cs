using System;
using System.Reflection;

/// <summary>
/// The accessor factory used without full trust: every delegate calls through reflection.
/// </summary>
internal sealed class LateBoundAccessorFactory : MemberAccessorFactory
{
    private static readonly LateBoundAccessorFactory instance = new LateBoundAccessorFactory();

    public static LateBoundAccessorFactory Instance()
    {
        return instance;
    }

    public override ValueAccessor<object> CreateMethodFactory(MethodBase method)
    {
        if (method is ConstructorInfo constructor)
        {
            return args => constructor.Invoke(args);
        }
        return args => method.Invoke(null, args);
    }

    public override Func<T> CreateDefaultFactory<T>(Type type)
    {
        if (type.IsValueType)
        {
            return () => (T)Activator.CreateInstance(type);
        }
        ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        return () => (T)constructor.Invoke(null);
    }

    public override InvokerDelegate<T, object> CreateMethodCall<T>(MethodBase method)
    {
        if (method is ConstructorInfo constructor)
        {
            return (target, args) => constructor.Invoke(args);
        }
        return (target, args) => method.Invoke(target, args);
    }

    public override Func<T, object> CreateMemberGetter<T>(MemberInfo member)
    {
        if (member is PropertyInfo property)
        {
            return target => property.GetValue(target, null);
        }
        FieldInfo field = (FieldInfo)member;
        return target => field.GetValue(target);
    }

    public override Action<T, object> CreateMemberSetter<T>(MemberInfo member)
    {
        if (member is PropertyInfo property)
        {
            return (target, value) => property.SetValue(target, value, null);
        }
        FieldInfo field = (FieldInfo)member;
        return (target, value) => field.SetValue(target, value);
    }
}
