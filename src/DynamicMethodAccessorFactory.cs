using System;
using System.Reflection;
using System.Reflection.Emit;

/// <summary>
/// The accessor factory used with full trust: each delegate is a small method emitted once, so
/// calls cost no reflection.
/// </summary>
internal sealed class DynamicMethodAccessorFactory : MemberAccessorFactory
{
    private static readonly DynamicMethodAccessorFactory instance = new DynamicMethodAccessorFactory();

    public static DynamicMethodAccessorFactory Instance()
    {
        return instance;
    }

    private static DynamicMethod NewMethod(string name, Type returnType, Type[] parameters, Type owner)
    {
        return new DynamicMethod(name, returnType, parameters, owner.IsInterface || owner.IsArray ? typeof(DynamicMethodAccessorFactory).Module : owner.Module, true);
    }

    /// <summary>
    /// For a constructor or a static method: argument 0 is the object array of its arguments.
    /// </summary>
    public override ValueAccessor<object> CreateMethodFactory(MethodBase method)
    {
        DynamicMethod dynamic = NewMethod("Create" + method.Name, typeof(object), new[] { typeof(object[]) }, method.DeclaringType);
        ILGenerator generator = dynamic.GetILGenerator();
        EmitArguments(generator, method, 0);
        if (method is ConstructorInfo constructor)
        {
            generator.Emit(OpCodes.Newobj, constructor);
            generator.EmitBoxOrCast(constructor.DeclaringType);
        }
        else
        {
            EmitCallAndResult(generator, (MethodInfo)method);
        }
        generator.EmitReturn();
        return (ValueAccessor<object>)dynamic.CreateDelegate(typeof(ValueAccessor<object>));
    }

    public override Func<T> CreateDefaultFactory<T>(Type type)
    {
        DynamicMethod dynamic = NewMethod("Create" + type.Name, typeof(T), Type.EmptyTypes, type);
        ILGenerator generator = dynamic.GetILGenerator();
        if (type.IsValueType)
        {
            LocalBuilder local = generator.DeclareLocal(type);
            generator.Emit(OpCodes.Ldloca, local);
            generator.Emit(OpCodes.Initobj, type);
            generator.Emit(OpCodes.Ldloc, local);
            generator.Emit(OpCodes.Box, type);
        }
        else
        {
            ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (constructor == null)
            {
                throw new ArgumentException(MessageFormatter.FormatWith("Could not get constructor for {0}.", System.Globalization.CultureInfo.InvariantCulture, type));
            }
            generator.Emit(OpCodes.Newobj, constructor);
        }
        if (typeof(T).IsValueType)
        {
            generator.Emit(OpCodes.Unbox_Any, typeof(T));
        }
        generator.EmitReturn();
        return (Func<T>)dynamic.CreateDelegate(typeof(Func<T>));
    }

    /// <summary>
    /// Argument 0 is the target, argument 1 the object array of the method's arguments.
    /// </summary>
    public override InvokerDelegate<T, object> CreateMethodCall<T>(MethodBase method)
    {
        DynamicMethod dynamic = NewMethod("Call" + method.Name, typeof(object), new[] { typeof(T), typeof(object[]) }, method.DeclaringType);
        ILGenerator generator = dynamic.GetILGenerator();
        if (method is ConstructorInfo constructor)
        {
            EmitArguments(generator, method, 1);
            generator.Emit(OpCodes.Newobj, constructor);
            generator.EmitBoxOrCast(constructor.DeclaringType);
        }
        else
        {
            if (!method.IsStatic)
            {
                generator.EmitUnboxOrCast(method.DeclaringType);
            }
            EmitArguments(generator, method, 1);
            EmitCallAndResult(generator, (MethodInfo)method);
        }
        generator.EmitReturn();
        return (InvokerDelegate<T, object>)dynamic.CreateDelegate(typeof(InvokerDelegate<T, object>));
    }

    public override Func<T, object> CreateMemberGetter<T>(MemberInfo member)
    {
        DynamicMethod dynamic = NewMethod("Get" + member.Name, typeof(object), new[] { typeof(T) }, member.DeclaringType);
        ILGenerator generator = dynamic.GetILGenerator();
        if (member is PropertyInfo property)
        {
            MethodInfo getter = property.GetGetMethod(true);
            if (!getter.IsStatic)
            {
                generator.EmitUnboxOrCast(property.DeclaringType);
            }
            generator.EmitCall(getter);
            generator.EmitBoxOrCast(property.PropertyType);
        }
        else
        {
            FieldInfo field = (FieldInfo)member;
            if (field.IsStatic)
            {
                generator.Emit(OpCodes.Ldsfld, field);
            }
            else
            {
                generator.EmitUnboxOrCast(field.DeclaringType);
                generator.Emit(OpCodes.Ldfld, field);
            }
            generator.EmitBoxOrCast(field.FieldType);
        }
        generator.EmitReturn();
        return (Func<T, object>)dynamic.CreateDelegate(typeof(Func<T, object>));
    }

    public override Action<T, object> CreateMemberSetter<T>(MemberInfo member)
    {
        DynamicMethod dynamic = NewMethod("Set" + member.Name, null, new[] { typeof(T), typeof(object) }, member.DeclaringType);
        ILGenerator generator = dynamic.GetILGenerator();
        if (member is PropertyInfo property)
        {
            MethodInfo setter = property.GetSetMethod(true);
            if (!setter.IsStatic)
            {
                generator.EmitUnboxOrCast(property.DeclaringType);
            }
            generator.Emit(OpCodes.Ldarg_1);
            generator.EmitUnboxAnyOrCast(property.PropertyType);
            generator.EmitCall(setter);
        }
        else
        {
            FieldInfo field = (FieldInfo)member;
            if (!field.IsStatic)
            {
                generator.EmitUnboxOrCast(field.DeclaringType);
            }
            generator.Emit(OpCodes.Ldarg_1);
            generator.EmitUnboxAnyOrCast(field.FieldType);
            generator.Emit(field.IsStatic ? OpCodes.Stsfld : OpCodes.Stfld, field);
        }
        generator.EmitReturn();
        return (Action<T, object>)dynamic.CreateDelegate(typeof(Action<T, object>));
    }

    private static void EmitArguments(ILGenerator generator, MethodBase method, int arrayArgument)
    {
        ParameterInfo[] parameters = method.GetParameters();
        for (int i = 0; i < parameters.Length; i++)
        {
            generator.EmitLoadArrayElement(arrayArgument, i);
            generator.EmitUnboxAnyOrCast(parameters[i].ParameterType);
        }
    }

    private static void EmitCallAndResult(ILGenerator generator, MethodInfo method)
    {
        generator.EmitCall(method);
        if (method.ReturnType == typeof(void))
        {
            generator.Emit(OpCodes.Ldnull);
        }
        else
        {
            generator.EmitBoxOrCast(method.ReturnType);
        }
    }
}
