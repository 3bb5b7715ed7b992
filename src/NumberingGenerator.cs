/// <summary>
/// Produces multi-level numbers. Unset shallower counters become 1, the given level increments,
/// deeper levels reset, and levels 1 through level are joined with a looked-up separator.
/// </summary>
internal sealed class NumberingGenerator
{
	private readonly int[] counters = new int[10];

	public string NextNumber(int level)
	{
		for (int i = level - 1; i > 0; i--)
		{
			if (counters[i] == 0)
			{
				counters[i] = 1;
			}
		}
		counters[level]++;
		for (int i = level + 1; i < 10; i++)
		{
			counters[i] = 0;
		}
		string result = string.Empty;
		for (int i = 1; i <= level; i++)
		{
			if (i > 1)
			{
				result += StringTable.Lookup(1354043603);
			}
			result += counters[i].ToString();
		}
		return result;
	}
}
