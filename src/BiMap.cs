/*
 * Keeps a one-to-one pairing of keys and values in two dictionaries, one for each direction, so a
 * lookup works from either side. Add checks both sides before it writes, so each dictionary stays
 * the exact inverse of the other. Readers then use TryGetByFirst or TryGetBySecond.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal sealed class BiMap<TKey, TValue> {
    private readonly IDictionary<TKey, TValue> _forwardMapping;
    private readonly IDictionary<TValue, TKey> _reverseMapping;
    private readonly string _valueAlreadyInDictionaryExceptionMessageFormat;
    private readonly string _keyAlreadyInDictionaryExceptionMessageFormat;

    public BiMap(IEqualityComparer<TKey> keyComparer, IEqualityComparer<TValue> valueComparer,
        string valueAlreadyInDictionaryExceptionMessageFormat,
        string keyAlreadyInDictionaryExceptionMessageFormat) {
        _forwardMapping = new Dictionary<TKey, TValue>(keyComparer);
        _reverseMapping = new Dictionary<TValue, TKey>(valueComparer);
        _valueAlreadyInDictionaryExceptionMessageFormat = valueAlreadyInDictionaryExceptionMessageFormat;
        _keyAlreadyInDictionaryExceptionMessageFormat = keyAlreadyInDictionaryExceptionMessageFormat;
    }

    public void Add(TKey key, TValue value) {
        // Adding the same pair again changes nothing. A key already paired with a different value
        // throws, with the key placed into the value-message format. This check uses Equals, not
        // the value comparer.
        if (_forwardMapping.TryGetValue(key, out var existingValue)) {
            if (!existingValue.Equals(value))
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    _valueAlreadyInDictionaryExceptionMessageFormat, key));
            return;
        }

        // A value already held by another key throws, with the value placed into the key-message
        // format. Both checks run before either dictionary is changed, so a failed Add leaves the
        // two dictionaries in step.
        if (_reverseMapping.TryGetValue(value, out var existingKey) && !existingKey.Equals(key))
            throw new ArgumentException(
                string.Format(CultureInfo.InvariantCulture, _keyAlreadyInDictionaryExceptionMessageFormat, value));

        _forwardMapping.Add(key, value);
        _reverseMapping.Add(value, key);
    }

    public bool TryGetByFirst(TKey key, out TValue value) => _forwardMapping.TryGetValue(key, out value);

    public bool TryGetBySecond(TValue value, out TKey key) => _reverseMapping.TryGetValue(value, out key);
}
