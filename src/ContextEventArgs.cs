/*
 * Event arguments carrying a BinaryStreamReader; a null reader is refused with
 * ArgumentNullException, so GetContext never returns null.
 */
using System;

internal sealed class ContextEventArgs : EventArgs
{
	private readonly BinaryStreamReader context;

	internal ContextEventArgs(BinaryStreamReader context)
	{
		this.context = context ?? throw new ArgumentNullException(StringTable.Lookup(1354059802), StringTable.Lookup(1354052700));
	}

	internal BinaryStreamReader GetContext() => context;
}
