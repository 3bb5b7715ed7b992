/*
 * Filters nodes by passing the current set and the error flag to ResolveValues, ignoring root.
 */
using System.Collections.Generic;

internal sealed partial class NodeValueResolver : ChartComponent
{
	internal string Name;

	public NodeValueResolver(string name)
	{
		Name = name;
	}

	public override IEnumerable<Node2> Filter(Node2 root, IEnumerable<Node2> current, bool errorWhenNoMatch)
	{
		return ResolveValues(current, errorWhenNoMatch);
	}
}
