/// <summary>
/// Holds the node provider passed in at construction, which may be null.
/// </summary>
internal sealed class ElementFilterSet : ChartComponent
{
	internal NodeProvider provider;

	public ElementFilterSet(NodeProvider provider)
	{
		this.provider = provider;
	}
}
