/*
 * Keeps HierarchyNode items in order and indexes them by each node's GetKey value; a duplicate key
 * makes KeyedCollection throw.
 */
using System.Collections.ObjectModel;

internal sealed class NamedItemCollection : KeyedCollection<string, HierarchyNode>
{
	protected override string GetKeyForItem(HierarchyNode item)
	{
		HierarchyNode node = item;

		string result = node.GetKey();
		return result;
	}
}
