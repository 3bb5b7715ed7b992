/*
 * Collects strings into an internal array that doubles in size when full. ToArray copies out
 * exactly the filled part, and Clear only resets the count so the buffer is reused.
 */
using System;

internal sealed class StringArrayBuilder
{
	private string[] _items;
	private int _count;
	private int _capacity;

	public StringArrayBuilder(int approximateTotalObjects)
	{
		// A zero or negative estimate falls back to 16, so the doubling in Append starts from a
		// nonzero size.
		_capacity = (approximateTotalObjects > 0) ? approximateTotalObjects : 16;
		_items = new string[_capacity];
	}

	public int GetCount()
	{
		return _count;
	}

	public int GetCapacity()
	{
		return _capacity;
	}

	public StringArrayBuilder Append(string item)
	{
		if (_count == _items.Length)
		{
			_capacity *= 2;
			Array.Resize(ref _items, _capacity);
		}

		_items[_count] = item;
		_count++;

		return this;
	}

	public StringArrayBuilder Clear()
	{
		// Earlier strings stay referenced in the buffer until later appends overwrite them.
		_count = 0;

		return this;
	}

	public string[] ToArray()
	{
		var items = new string[_count];
		Array.Copy(_items, items, _count);

		return items;
	}
}
