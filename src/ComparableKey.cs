/// <summary>
/// Equality depends on Key alone, and any other type compares unequal.
/// </summary>
internal sealed class ComparableKey : EquatableBase
{
	private Context2 key;

	public ComparableKey(Context2 value = default) => Key(value);

	public Context2 Key()
	{
		return key;
	}

	private void Key(Context2 value)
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
