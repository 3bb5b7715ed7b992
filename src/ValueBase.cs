/*
 * Base wrapper whose value can be neither read nor written: GetValue and SetValue both throw
 * InvalidOperationException.
 */
using System;

internal abstract class ValueBase : ObjectWrapper
{
	protected ValueBase(int kind)
		: base(kind)
	{
	}

	public override object GetValue()
	{
		throw new InvalidOperationException();
	}

	public override void SetValue(object value)
	{
		throw new InvalidOperationException();
	}
}
