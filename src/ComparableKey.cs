/// <summary>
/// Wraps a ChartModifierKeys value set only at construction; Equals holds only for another
/// ComparableKey with an equal key.
/// </summary>
internal sealed class ComparableKey : EquatableBase
{
	private ChartModifierKeys key;

	public ComparableKey(ChartModifierKeys value = default) => Key(value);

	public ChartModifierKeys Key()
	{
		return key;
	}

	private void Key(ChartModifierKeys value)
	{
		key = value;
	}

	public override bool Equals(EquatableBase other)
	{
		ComparableKey candidate = other as ComparableKey;
		if (candidate != null)
		{
			return candidate.Key() == Key();
		}
		return false;
	}
}
