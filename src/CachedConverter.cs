/*
 * Looks up an attribute of type T0 for a value, memoizing each result per value.
 */
using System;

internal static class CachedConverter<T0> where T0 : Attribute
{
	private static readonly Memoizer<object, T0> cache = new Memoizer<object, T0>(DelegateFactory.GetAttributeOf<T0>);

	public static T0 ConvertValue(object value)
	{
		return cache.GetOrCreate(value);
	}
}
