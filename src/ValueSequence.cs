using System.Collections.Generic;

[Scope(1)]
[Payload(0)]
internal sealed partial class ValueSequence : ChartComponent
{
	internal List<int> items;

	public ValueSequence(List<int> items)
	{
		this.items = items;
	}

	public override IEnumerable<Node2> Chain(Node2 node, IEnumerable<Node2> nodes, bool flag)
	{
		// Returns a lazy iterator; nodes are not read until it is enumerated.
		ChainIterator iterator = new ChainIterator(-2);
		iterator.source = nodes;
		iterator.owner = this;
		iterator.flag = flag;
		return iterator;
	}
}
