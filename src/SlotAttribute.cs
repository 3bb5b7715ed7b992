using System;

/// <summary>
/// Applies once per member and is inherited by overriding members, so a derived override keeps the
/// base slot number.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
internal sealed class SlotAttribute : Attribute
{
	public SlotAttribute(int slot)
	{
		this.SetSlot(slot);
	}

	public int GetSlot()
	{
		return this.slot;
	}

	private void SetSlot(int value)
	{
		this.slot = value;
	}

	private int slot;
}
