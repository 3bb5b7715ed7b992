/*
 * Extension methods that append IL to dynamically built methods: converting between object and a
 * concrete type, loading an element of an object-array argument, calling a method and returning.
 * Each one only emits opcodes, so the caller must keep the evaluation stack consistent.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

internal static class EmitHelpers
{
	public static void EmitUnboxOrCast(this ILGenerator generator, Type type)
	{
		// Unlike the other converters, this one loads argument 0 itself, and for value types it
		// pushes a managed pointer into the box rather than a copy of the value.
		generator.Emit(OpCodes.Ldarg_0);
		if (ReflectionHelper.IsValueType(type))
		{
			generator.Emit(OpCodes.Unbox, type);
		}
		else
		{
			generator.Emit(OpCodes.Castclass, type);
		}
	}

	public static void EmitLoadArrayElement(this ILGenerator generator, int argumentIndex, int elementIndex)
	{
		generator.Emit(OpCodes.Ldarg, argumentIndex);
		generator.Emit(OpCodes.Ldc_I4, elementIndex);
		generator.Emit(OpCodes.Ldelem_Ref);
	}

	public static void EmitBoxOrCast(this ILGenerator generator, Type type)
	{
		if (ReflectionHelper.IsValueType(type))
		{
			generator.Emit(OpCodes.Box, type);
		}
		else
		{
			generator.Emit(OpCodes.Castclass, type);
		}
	}

	public static void EmitUnboxAnyOrCast(this ILGenerator generator, Type type)
	{
		if (ReflectionHelper.IsValueType(type))
		{
			generator.Emit(OpCodes.Unbox_Any, type);
		}
		else
		{
			generator.Emit(OpCodes.Castclass, type);
		}
	}

	public static void EmitCall(this ILGenerator generator, MethodInfo method)
	{
		// Sealed or non-virtual methods are emitted with call, and overridable ones with callvirt
		// so that dispatch reaches the override.
		if (!method.IsFinal && method.IsVirtual)
		{
			generator.Emit(OpCodes.Callvirt, method);
		}
		else
		{
			generator.Emit(OpCodes.Call, method);
		}
	}

	public static void EmitReturn(this ILGenerator generator)
	{
		generator.Emit(OpCodes.Ret);
	}
}
