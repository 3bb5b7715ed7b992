/*
 * Event data carrying a hot key's owner kind, Guid identifier and text, filled in by the internal
 * constructor.
 */
using System;
using System.Windows.Forms;

internal sealed class HotKeyEventArgs : EventArgs
{
	public Guid Id;

	public string Text;

	public HotKeyKind Owner;

	internal HotKeyEventArgs(HotKeyKind owner, Guid id, string text)
	{
		Id = id;
		Text = text;
		Owner = owner;
	}
}
