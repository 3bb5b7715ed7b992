/*
 * Holds an untyped sequence of items and looks items up by zero-based position. An IList is
 * indexed directly; any other sequence is counted through by enumeration. A null result can mean a
 * negative index, an index past the end, an unset sequence or a null item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal abstract partial class ItemSourceBase : ImageCodecBase
{
	private System.Collections.IEnumerable sourceItems;

	public System.Collections.IEnumerable GetSourceItems()
	{
		ItemSourceBase source = this;
		System.Collections.IEnumerable result = source.sourceItems;
		return result;
	}

	public void SetSourceItems(System.Collections.IEnumerable items)
	{
		this.sourceItems = items;
	}

	protected internal override void Flush()
	{
	}

	protected static object FindItemAt(System.Collections.IEnumerable items, int index)
	{
		ItemSourceBase.IndexSearchState state = new ItemSourceBase.IndexSearchState();
		state.TargetIndex = index;
		object result;
		if (items == null || state.TargetIndex < 0)
		{
			result = null;
		}
		else
		{
			System.Collections.IList list = items as System.Collections.IList;
			if (list != null)
			{
				if (state.TargetIndex < list.Count && state.TargetIndex >= 0)
				{
					result = list[state.TargetIndex];
				}
				else
				{
					result = null;
				}
			}
			else
			{
				state.CurrentPosition = 0;
				// IsTarget counts every item it sees. For a non-list [a, b, c] with index 2 it
				// returns c after three steps. An index past the end walks the whole sequence and
				// yields null.
				result = items.Cast<object>().FirstOrDefault(new Func<object, bool>(state.IsTarget));
			}
		}
		return result;
	}

	protected virtual object GetItem(int index)
	{
		System.Collections.IEnumerable items = this.GetSourceItems();
		int targetIndex = index;
		object result = ItemSourceBase.FindItemAt(items, targetIndex);
		return result;
	}

	private sealed partial class IndexSearchState
	{
		public int CurrentPosition;
		public int TargetIndex;

		/// <summary>True for the item at the target position; each call moves the position on.</summary>
		public bool IsTarget(object item)
		{
			return CurrentPosition++ == TargetIndex;
		}
	}
}
