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

	public override IEnumerable<Node2> Filter(Node2 node, IEnumerable<Node2> nodes, bool flag)
	{
		// Returns a lazy iterator; nodes are not read until it is enumerated.
		ChainIterator iterator = new ChainIterator(-2);
		iterator.source = nodes;
		iterator.owner = this;
		iterator.flag = flag;
		return iterator;
	}

	/// <summary>
	/// Yields, for each node in turn, its children at the listed indexes; missing ones are skipped,
	/// or throw when flag is set.
	/// </summary>
	private sealed class ChainIterator : IEnumerable<Node2>
	{
		internal IEnumerable<Node2> source;

		internal ValueSequence owner;

		internal bool flag;

		public ChainIterator(int state)
		{
		}

		public IEnumerator<Node2> GetEnumerator()
		{
			foreach (Node2 node in source)
			{
				foreach (int index in owner.items)
				{
					Node2 item = GetIndexedItem(node, flag, index);
					if (item != null)
					{
						yield return item;
					}
				}
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
