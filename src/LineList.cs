using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A read-only list of strings that also exposes the read-only dictionary interfaces, for easier handling of string arrays.
/// </summary>
internal sealed partial class LineList : SpecItem, IReadOnlyList<string>, IReadOnlyDictionary<string, string>
{
    /// <summary>
    /// The underlying string list of Command Line Arguments.
    /// </summary>
    internal List<string> items = new List<string>();
    /// <summary>
    /// The list starts empty; every index-based member throws ArgumentOutOfRangeException when the
    /// index is outside 0 to Count - 1, and each of them reads the entry at index 0 by default.
    /// </summary>
    public LineList()
    {
    }

    /// <summary>
    /// Returns the Command Line Argument as a string, at the specified index.
    /// </summary>
    /// <param name="index">The index of the Command Line Argument to retrieve.</param>
    /// <returns>The the Command Line Argument as a string.</returns>
    public string this[int index] => items[index];

    /// <summary>
    /// The kind of this list.
    /// </summary>
    public SpecItemKind Kind => SpecItemKind.List;

    /// <summary>
    /// All the Command Line Arguments joined together and wrapped in square brackets.
    /// </summary>
    public string Display => string.Format(StringTable.Lookup(1354053466), '[', string.Join(StringTable.Lookup(1354043780), items), ']');

    /// <summary>
    /// The number of Command Line Arguments.
    /// </summary>
    public int Count => items.Count;

    /// <summary>
    /// Returns the Command Line Argument on whether it's one of the recognised truthy values.
    /// </summary>
    /// <param name="index">The index of the Command Line Argument to check.</param>
    /// <returns><see langword="true"/> if it is a truthy value, else <see langword="false"/>.</returns>
    public bool IsTruthy(int index = 0)
    {
        // Lowercasing with the invariant culture keeps the comparison stable regardless of the
        // machine's regional settings, so mixed-case input still matches the fixed lowercase
        // values below.
        string text = items[index].ToLowerInvariant();
        // An entry is truthy only when it equals one of these five values exactly after
        // lowercasing; surrounding spaces are not trimmed, so " yes" would not match.
        return text == StringTable.Lookup(1354053450)
            || text == StringTable.Lookup(1354053437)
            || text == StringTable.Lookup(1354053429)
            || text == StringTable.Lookup(1354053423)
            || text == StringTable.Lookup(1354053415);
    }

    /// <summary>
    /// Attempts to parse the Command Line Argument as an <see cref="int"/> (<see cref="System.Int32"/>).
    /// </summary>
    /// <param name="index">The index of the Command Line Argument to attempt to parse.</param>
    /// <returns>The specified Command Line Argument parsed as an <see cref="int"/>.</returns>
    public int GetInt(int index = 0) => int.TryParse(items[index], out int value) ? value : 0x00;

    /// <summary>
    /// Returns the specified Command Line Argument directly.
    /// </summary>
    /// <param name="index">The index of the Command Line Argument to return.</param>
    /// <returns>The specified Command Line Arugment.</returns>
    public string GetString(int index = 0) => items[index];

    /// <summary>
    /// Returns the Command Line Argument on whether it's an <see cref="int"/> (<see cref="System.Int32"/>).
    /// </summary>
    /// <param name="index">The index of the Command Line Argument to check.</param>
    /// <returns><see langword="true"/> if the specified Command Line Argument is an <see cref="int"/>, else <see langword="false"/>.</returns>
    public bool IsInt(int index = 0)
    {
        string text = items[index];
        // Empty or whitespace-only text counts as not an integer; without this check the loop
        // below would run zero times and report true for an empty entry.
        if (!string.IsNullOrWhiteSpace(text))
        {
            foreach (char c in text)
            {
                // Only ASCII digits pass, so a leading sign ("-5", "+5") or a decimal point makes
                // this false, while text of digits too long for an int (such as "99999999999")
                // still returns true even though GetInt would give zero for it.
                if ((c < '0') || (c > '9'))
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns all the Command Line Arguments joined together into a <see cref="string"/>.
    /// </summary>
    /// <returns>The string of all the Command Line Arguments joined together.</returns>
    public override string ToString() => string.Join(StringTable.Lookup(1354043780), items);

    /// <summary>
    /// Returns a strong typed <see cref="IEnumerator{T}"/> for iterating the contained <see cref="string"/>.
    /// </summary>
    /// <returns>A strong typed <see cref="IEnumerator{T}"/> for iterating the contained <see cref="string"/>.</returns>
    public IEnumerator<string> GetEnumerator() => items.GetEnumerator();

    /// <summary>
    /// Returns a <see cref="IEnumerator"/> for iterating the contained <see cref="string"/>.
    /// </summary>
    /// <returns>A <see cref="IEnumerator"/> for iterating the contained <see cref="string"/>.</returns>
    IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();

    /// <summary>
    /// <i>(Not implemented.)</i>
    /// </summary>
    /// <param name="key"><i>(Not implemented.)</i></param>
    /// <returns><i>(Not implemented.)</i></returns>
    public string this[string key] => string.Empty;

    /// <summary>
    /// <i>(Not implemented.)</i>
    /// </summary>
    public IEnumerable<string> Keys { get { yield return string.Empty; } }

    /// <summary>
    /// <i>(Not implemented.)</i>
    /// </summary>
    public IEnumerable<string> Values { get { yield return string.Empty; } }

    /// <summary>
    /// <i>(Not implemented.)</i>
    /// </summary>
    /// <param name="key"><i>(Not implemented.)</i></param>
    /// <returns><i>(Not implemented.)</i></returns>
    public bool ContainsKey(string key) => false;

    /// <summary>
    /// <i>(Not implemented.)</i>
    /// </summary>
    /// <param name="key"><i>(Not implemented.)</i></param>
    /// <returns><i>(Not implemented.)</i></returns>
    public bool Contains(string key) => false;

    /// <summary>
    /// <i>(Not implemented.)</i>
    /// </summary>
    /// <param name="key"><i>(Not implemented.)</i></param>
    /// <returns><i>(Not implemented.)</i></returns>
    public int GetInt(string key) => 0x00;

    /// <summary>
    /// <i>(Not implemented.)</i>
    /// </summary>
    /// <param name="key"><i>(Not implemented.)</i></param>
    /// <returns><i>(Not implemented.)</i></returns>
    public string GetString(string key) => string.Empty;

    /// <summary>
    /// <i>(Not implemented.)</i>
    /// </summary>
    /// <param name="key"><i>(Not implemented.)</i></param>
    /// <returns><i>(Not implemented.)</i></returns>
    public bool IsInt(string key) => false;

    /// <summary>
    /// <i>(Not implemented.)</i>
    /// </summary>
    /// <param name="key"><i>(Not implemented.)</i></param>
    /// <param name="value"><i>(Not implemented.)</i></param>
    /// <returns><i>(Not implemented.)</i></returns>
    public bool TryGetValue(string key, out string value)
    {
        // Key lookups never succeed: value is always set to an empty string and false is returned,
        // matching ContainsKey and the string indexer.
        value = string.Empty;
        return false;
    }

    /// <summary>
    /// Returns a strong typed <see cref="IEnumerator{T}"/> for iterating the <see cref="string"/> pairs in a Command Line Argument list.
    /// </summary>
    /// <returns>A strong typed <see cref="IEnumerator{T}"/> for iterating the <see cref="string"/> pairs in a Command Line Argument list.</returns>
    IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator()
    {
        // Enumerating the dictionary view always yields exactly one pair, with an empty key and an
        // empty value, even when the list is empty; callers counting pairs will see one.
        yield return new KeyValuePair<string, string>(string.Empty, string.Empty);
    }
}
