/*
 * Splits one specification string into a header and a sequence of items. The first character is
 * kept as Prefix. Outside brackets, whitespace separates words: the first becomes Header and later
 * ones become EmptyStringDictionary items, while each [...] group becomes a LineList or a
 * ConfigMap. Parse must run before ItemCount, the indexer, TryGetItem or enumeration, since they
 * all read the list it builds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class SpecList : IEnumerable<SpecItem>, IEnumerable
{
	public string Source;

	public char Prefix;

	public string Header;

	private List<SpecItem> items;

	public int ItemCount()
	{
		return items.Count;
	}

	/// <summary>
	/// The value needs at least one character. Returns false on a nested '[', a ']' with no open
	/// '[', a second ':' before its value, or a map entry with no key. For example, "#head [a,b]
	/// [k:v] tail" gives Header "head", a LineList {a,b}, a ConfigMap {k:v} and an item "tail".
	/// </summary>
	public bool Parse(string value)
	{
		Prefix = value[0];
		Source = value;
		items = new List<SpecItem>();
		int start = 1;
		bool escaped = false;
		SpecItem current = null;
		bool inBracket = false;
		string pendingKey = null;
		bool afterBracket = false;
		bool skipNext = false;
		// Runs one step past the end so the last pending word is still stored.
		for (int i = 0; i <= value.Length; i++)
		{
			if (skipNext)
			{
				skipNext = false;
				continue;
			}
			string text;
			if (i == value.Length)
			{
				if (i == start)
				{
					break;
				}
				text = value.Substring(start, i - start).Trim();
				if (escaped)
				{
					text = TextUnescaper.Unescape(text);
				}
				if (Header == null)
				{
					Header = text;
					break;
				}
				items.Add(new EmptyStringDictionary(text));
				break;
			}
			char c = value[i];
			switch (c)
			{
			// A backslash strips the next character of any special meaning and marks the current
			// segment for unescaping.
			case '\\':
				skipNext = true;
				escaped = true;
				continue;
			case '[':
				if (!inBracket)
				{
					start = i + 1;
					inBracket = true;
					continue;
				}
				return false;
			case ':':
				if (!inBracket || pendingKey != null)
				{
					return false;
				}
				// A colon seen before any comma makes the group a key/value map.
				if (current == null)
				{
					current = new ConfigMap();
				}
				if (i == start)
				{
					pendingKey = string.Empty;
				}
				else
				{
					pendingKey = value.Substring(start, i - start).Trim();
				}
				if (escaped)
				{
					pendingKey = TextUnescaper.Unescape(pendingKey);
				}
				start = i + 1;
				continue;
			case ',':
			{
				// Outside brackets a comma does not split anything and stays part of the word.
				if (!inBracket)
				{
					continue;
				}
				if (current == null)
				{
					current = new LineList();
				}
				if (i != start)
				{
					text = value.Substring(start, i - start).Trim();
				}
				else
				{
					text = string.Empty;
				}
				if (escaped)
				{
					text = TextUnescaper.Unescape(text);
				}
				ConfigMap map = current as ConfigMap;
				if (map != null)
				{
					if (pendingKey != null)
					{
						map.entries.Add(pendingKey, text);
						pendingKey = null;
					}
					else
					{
						return false;
					}
				}
				else
				{
					LineList list = current as LineList;
					if (list != null)
					{
						list.items.Add(text);
					}
				}
				start = i + 1;
				continue;
			}
			case ']':
			{
				if (!inBracket)
				{
					return false;
				}
				text = string.Empty;
				if (i != start)
				{
					text = value.Substring(start, i - start).Trim();
				}
				if (escaped)
				{
					text = TextUnescaper.Unescape(text);
				}
				// An empty group such as [] still adds an empty LineList below.
				if (current == null && !string.IsNullOrWhiteSpace(text))
				{
					current = new LineList();
				}
				ConfigMap map = current as ConfigMap;
				if (map != null)
				{
					if (pendingKey != null)
					{
						map.entries.Add(pendingKey, text);
						pendingKey = null;
					}
					else
					{
						return false;
					}
				}
				else
				{
					LineList list = current as LineList;
					if (list != null)
					{
						list.items.Add(text);
					}
				}
				items.Add(current ?? new LineList());
				current = null;
				start = i + 1;
				inBracket = false;
				// Lets the whitespace right after ']' pass without storing an empty word.
				afterBracket = true;
				continue;
			}
			}
			if (char.IsWhiteSpace(c) && !inBracket)
			{
				if (!afterBracket)
				{
					if (i != start)
					{
						text = value.Substring(start, i - start).Trim();
					}
					else
					{
						text = string.Empty;
					}
					if (escaped)
					{
						text = TextUnescaper.Unescape(text);
					}
					if (Header == null)
					{
						Header = text;
					}
					else
					{
						items.Add(new EmptyStringDictionary(text));
					}
					start = i + 1;
					// Escape state is reset only when a word ends outside brackets.
					escaped = false;
					skipNext = false;
				}
				else
				{
					afterBracket = false;
				}
			}
		}
		return true;
	}

	public bool TryGetItem(int index, out SpecItem item)
	{
		// An out-of-range index gives false and a null item, where the indexer would throw.
		if (index < 0 || index >= items.Count)
		{
			item = null;
			return false;
		}
		item = items[index];
		return true;
	}

	public SpecItem this[int index]
	{
		get
		{
			return items[index];
		}
	}

	System.Collections.IEnumerator IEnumerable.GetEnumerator()
	{
		return items.GetEnumerator();
	}

	public IEnumerator<SpecItem> GetEnumerator()
	{
		return items.GetEnumerator();
	}
}
