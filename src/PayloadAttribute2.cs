/*
 * Attaches one arbitrary object, fixed at construction, to a property or field; it applies once
 * per member and is inherited.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
internal sealed class PayloadAttribute2 : Attribute
{
	private object value;

	public PayloadAttribute2(object value)
	{
		SetValue(value);
	}

	public object GetValue()
	{
		return value;
	}

	private void SetValue(object newValue)
	{
		value = newValue;
	}
}
