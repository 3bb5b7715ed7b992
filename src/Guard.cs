/*
 * Throws ArgumentNullException carrying the parameter name when a value is null.
 */
using System;

internal static class Guard
{
	public static void RequireNotNull(object value, string paramName)
	{
		if (value == null)
		{
			throw new ArgumentNullException(paramName);
		}
	}
}
