/*
 * Holds a target type plus an optional converter and an optional assigner delegate, each stored
 * and returned as given; nothing here invokes them or checks them for null.
 */
using System;

internal sealed class ValueBinding
{
	private Type targetType;

	private Func<object, object>? converter;

	private Action<object, object>? assigner;

	public Type TargetType()
	{
		return targetType;
	}

	public void TargetType(Type value)
	{
		targetType = value;
	}

	public Func<object, object>? Converter()
	{
		return converter;
	}

	public void Converter(Func<object, object>? value)
	{
		converter = value;
	}

	public Action<object, object>? Assigner()
	{
		return assigner;
	}

	public void Assigner(Action<object, object>? value)
	{
		assigner = value;
	}
}
