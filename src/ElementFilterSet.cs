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

	/// <summary>
	/// Keeps the children of the current nodes that meet the condition.
	/// </summary>
	public override System.Collections.Generic.IEnumerable<Node2> Filter(Node2 root, System.Collections.Generic.IEnumerable<Node2> current, bool errorWhenNoMatch)
	{
		return new MatchingItemSource(provider).Filter(root, current, errorWhenNoMatch);
	}
}
