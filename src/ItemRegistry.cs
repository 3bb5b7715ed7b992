using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ItemRegistry
{
	private IList<PathSegment> items;

	private sealed partial class NameFilter
	{
		public string Name;

		internal bool MatchesId(PathSegment segment)
		{
			return segment.GetId() == Name;
		}

		internal bool MatchesLocation(PathSegment segment)
		{
			return segment.GetLocation() == Name;
		}
	}

	public ItemRegistry()
	{
		// Starts empty, so FindByName on a new registry returns null.
		this.SetItems(new List<PathSegment>());
	}

	public IList<PathSegment> GetItems()
	{
		return this.items;
	}

	protected void SetItems(IList<PathSegment> value)
	{
		this.items = value;
	}

	public PathSegment FindByName(string name)
	{
		ItemRegistry.NameFilter filter = new ItemRegistry.NameFilter();
		filter.Name = name;
		// Tries MatchesId first and falls back to MatchesLocation only when nothing matched. SingleOrDefault throws
		// InvalidOperationException if either pass matches more than one item.
		PathSegment segment = this.GetItems().SingleOrDefault(new Func<PathSegment, bool>(filter.MatchesId));
		if (segment == null)
		{
			segment = this.GetItems().SingleOrDefault(new Func<PathSegment, bool>(filter.MatchesLocation));
		}
		return segment;
	}
}
