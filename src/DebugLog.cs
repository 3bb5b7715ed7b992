/*
 * Calls to Log are dropped unless DEBUG is defined.
 */
using System.Diagnostics;

internal sealed class DebugLog
{
	[Conditional("DEBUG")]
	public static void Log(string message)
	{
	}
}
