/*
 * Keeps TransferStream objects keyed by the byte each one's Status() returns, and fills that map
 * once in the constructor. A lookup by a byte with no stream throws. Enumeration first copies the
 * stored streams into an array, then walks that copy with the nested index-based enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public sealed partial class ByteKeyedCollection : IEnumerable<TransferStream>, IEnumerable
{
	/// <summary>
	/// A byte with no stream throws IndexOutOfRangeException; the indexer never returns null.
	/// </summary>
	public TransferStream this[byte key]
	{
		get
		{
			TransferStream result;
			if (this.streams.TryGetValue(key, out result))
			{
				return result;
			}
			throw new IndexOutOfRangeException();
		}
	}

	internal ByteKeyedCollection(TransferStream[] items)
	{
		this.streams = new Dictionary<byte, TransferStream>(items.Length);
		foreach (TransferStream stream in items)
		{
			// A second stream with the same Status() byte throws HotKeyException, so each key byte
			// names exactly one stream.
			if (this.streams.ContainsKey(stream.Status()))
			{
				throw new HotKeyException(StringTable.Lookup(1354058063));
			}
			this.streams[stream.Status()] = stream;
		}
	}

	public IEnumerator<TransferStream> GetEnumerator()
	{
		return new ByteKeyedCollection.Enumerator2(this.ToArray());
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return new ByteKeyedCollection.Enumerator2(this.ToArray());
	}

	/// <summary>
	/// The array follows the dictionary's value order, not the order of the constructor's items.
	/// </summary>
	private TransferStream[] ToArray()
	{
		Dictionary<byte, TransferStream>.ValueCollection values = this.streams.Values;
		TransferStream[] array = new TransferStream[values.Count];
		values.CopyTo(array, 0);
		return array;
	}

	private readonly Dictionary<byte, TransferStream> streams;

	private sealed partial class Enumerator2 : IEnumerator<TransferStream>, IDisposable, IEnumerator
	{
		public TransferStream Current
		{
			get
			{
				return this.CurrentItem();
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return this.CurrentItem();
			}
		}

		/// <summary>
		/// The stream at the current position; before the first MoveNext and after the last one it
		/// throws.
		/// </summary>
		private TransferStream CurrentItem()
		{
			return this.items[this.position];
		}

		public Enumerator2(TransferStream[] items)
		{
			this.items = items;
			// Starts before the first item, so the first MoveNext moves to index 0.
			this.position = -1;
		}

		public void Dispose()
		{
		}

		public bool MoveNext()
		{
			// With two items, MoveNext gives 0 (true), 1 (true), then 2 (false). Current at 2
			// throws, and later calls keep moving past the end.
			this.position++;
			return this.position < this.items.Length;
		}

		public void Reset()
		{
			this.position = -1;
		}

		private int position;

		private readonly TransferStream[] items;
	}
}
