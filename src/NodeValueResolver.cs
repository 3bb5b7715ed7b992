using System.Collections.Generic;

internal sealed partial class NodeValueResolver : ChartComponent
{
	internal string Tag;

	public NodeValueResolver(string tag)
	{
		Tag = tag;
	}

	/// <summary>
	/// Returns a lazy enumerator; nothing in current is read until it is iterated.
	/// </summary>
	public override IEnumerable<Node2> Wrap(Node2 root, IEnumerable<Node2> current, bool errorWhenNoMatch)
	{
		ResolvedValueEnumerator enumerator = new ResolvedValueEnumerator(-2);
		enumerator.Owner = this;
		enumerator.Source = current;
		enumerator.ErrorWhenNoMatch = errorWhenNoMatch;
		return enumerator;
	}
}
