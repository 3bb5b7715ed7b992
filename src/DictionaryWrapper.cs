using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Presents a generic dictionary, or a read-only one, as a non-generic IDictionary. Changing a
/// read-only one throws NotSupportedException.
/// </summary>
internal sealed class DictionaryWrapper<TKey, TValue> : IWrappedDictionary
{
    private readonly IDictionary<TKey, TValue> dictionary;

    private readonly IReadOnlyDictionary<TKey, TValue> readOnlyDictionary;

    private object syncRoot;

    public DictionaryWrapper(IDictionary<TKey, TValue> dictionary)
    {
        Guard.RequireNotNull(dictionary, nameof(dictionary));
        this.dictionary = dictionary;
    }

    public DictionaryWrapper(IReadOnlyDictionary<TKey, TValue> dictionary)
    {
        Guard.RequireNotNull(dictionary, nameof(dictionary));
        readOnlyDictionary = dictionary;
    }

    private IEnumerable<KeyValuePair<TKey, TValue>> Pairs => (IEnumerable<KeyValuePair<TKey, TValue>>)dictionary ?? readOnlyDictionary;

    public object GetUnderlyingDictionary()
    {
        return (object)dictionary ?? readOnlyDictionary;
    }

    public object this[object key]
    {
        get
        {
            if (dictionary != null)
            {
                return dictionary.TryGetValue((TKey)key, out TValue value) ? value : null;
            }
            return readOnlyDictionary.TryGetValue((TKey)key, out TValue readOnlyValue) ? readOnlyValue : null;
        }
        set
        {
            Writable()[(TKey)key] = (TValue)value;
        }
    }

    public ICollection Keys
    {
        get
        {
            List<TKey> keys = new List<TKey>();
            foreach (KeyValuePair<TKey, TValue> pair in Pairs)
            {
                keys.Add(pair.Key);
            }
            return keys;
        }
    }

    public ICollection Values
    {
        get
        {
            List<TValue> values = new List<TValue>();
            foreach (KeyValuePair<TKey, TValue> pair in Pairs)
            {
                values.Add(pair.Value);
            }
            return values;
        }
    }

    public bool IsReadOnly => dictionary == null || dictionary.IsReadOnly;

    public bool IsFixedSize => dictionary == null;

    public int Count => dictionary != null ? dictionary.Count : readOnlyDictionary.Count;

    public object SyncRoot => syncRoot ?? (syncRoot = new object());

    public bool IsSynchronized => false;

    public void Add(object key, object value)
    {
        Writable().Add((TKey)key, (TValue)value);
    }

    public void Clear()
    {
        Writable().Clear();
    }

    public bool Contains(object key)
    {
        if (!(key is TKey typedKey))
        {
            return false;
        }
        return dictionary != null ? dictionary.ContainsKey(typedKey) : readOnlyDictionary.ContainsKey(typedKey);
    }

    public void Remove(object key)
    {
        Writable().Remove((TKey)key);
    }

    public void CopyTo(Array array, int index)
    {
        foreach (KeyValuePair<TKey, TValue> pair in Pairs)
        {
            array.SetValue(new DictionaryEntry(pair.Key, pair.Value), index++);
        }
    }

    public IDictionaryEnumerator GetEnumerator()
    {
        List<DictionaryEntry> ordered = new List<DictionaryEntry>();
        foreach (KeyValuePair<TKey, TValue> pair in Pairs)
        {
            ordered.Add(new DictionaryEntry(pair.Key, pair.Value));
        }
        return new EntryEnumerator(ordered.GetEnumerator());
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    private IDictionary<TKey, TValue> Writable()
    {
        if (dictionary == null)
        {
            throw new NotSupportedException();
        }
        return dictionary;
    }

    private sealed class EntryEnumerator : IDictionaryEnumerator
    {
        private List<DictionaryEntry>.Enumerator inner;

        public EntryEnumerator(List<DictionaryEntry>.Enumerator inner)
        {
            this.inner = inner;
        }

        public DictionaryEntry Entry => inner.Current;

        public object Key => inner.Current.Key;

        public object Value => inner.Current.Value;

        public object Current => inner.Current;

        public bool MoveNext()
        {
            return inner.MoveNext();
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }
    }
}
