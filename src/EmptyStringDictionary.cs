/*
 * Wraps one string that can be read as a flag, an integer or itself, while also posing as an empty
 * list and an empty dictionary of strings. All lookups, indexers and enumerators report no entries
 * and return an empty string, false or zero.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed class EmptyStringDictionary :
    SpecItem,
    IReadOnlyList<string>,
    IReadOnlyCollection<string>,
    IEnumerable<string>,
    IEnumerable,
    IReadOnlyDictionary<string, string>,
    IReadOnlyCollection<KeyValuePair<string, string>>,
    IEnumerable<KeyValuePair<string, string>>
{
    private readonly string text;

    /// <summary>
    /// Run is stored as given; a null Run makes IsAffirmative throw, since it lowers Text
    /// unchecked.
    /// </summary>
    public EmptyStringDictionary(string Run)
    {
        text = Run;
    }

    public SpecItemKind Kind
    {
        get { return default(SpecItemKind); }
    }

    public string Text
    {
        get { return text; }
    }

    public bool IsAffirmative(int reserved = 0)
    {
        // Text is lowered once with the invariant culture and compared against five table entries,
        // so matching ignores case; any match gives true.
        string lowered = Text.ToLowerInvariant();
        if (lowered == StringTable.Lookup(1354053450) ||
            lowered == StringTable.Lookup(1354053437) ||
            lowered == StringTable.Lookup(1354053429) ||
            lowered == StringTable.Lookup(1354053423) ||
            lowered == StringTable.Lookup(1354053415))
        {
            return true;
        }

        return false;
    }

    public int AsInteger(int reserved = 0)
    {
        int value;
        // A failed parse leaves value at 0, so "abc", null or an overflowing "99999999999" all
        // give 0.
        int.TryParse(Text, out value);
        return value;
    }

    public string AsString(int reserved = 0)
    {
        return Text;
    }

    public bool IsNumeric(int reserved = 0)
    {
        // Only the ASCII digits 0 to 9 pass, so "-5" and "1.5" give false and empty or whitespace
        // text gives false, while "007" and over-long digit strings give true.
        if (!string.IsNullOrWhiteSpace(Text))
        {
            string digits = Text;
            for (int index = 0; index < digits.Length; index++)
            {
                char current = digits[index];
                if (current < '0' || current > '9')
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    public override string ToString()
    {
        return Text;
    }

    /// <summary>
    /// The key is ignored and no exception is thrown, even though Count is 0.
    /// </summary>
    public string this[string key]
    {
        get { return string.Empty; }
    }

    /// <summary>
    /// Any index, even a negative or out-of-range one, returns an empty string.
    /// </summary>
    public string this[int index]
    {
        get { return string.Empty; }
    }

    public IEnumerable<string> Keys
    {
        get { yield break; }
    }

    public IEnumerable<string> Values
    {
        get { yield break; }
    }

    public int Count
    {
        get { return 0; }
    }

    public bool ContainsKey(string key)
    {
        return false;
    }

    public bool MatchesAffirmative(string key)
    {
        return false;
    }

    public int GetInteger(string key)
    {
        return 0;
    }

    public string GetString(string key)
    {
        return string.Empty;
    }

    public bool GetFlag(string key)
    {
        return false;
    }

    public bool TryGetValue(string key, out string value)
    {
        // value is set to an empty string before returning false, whatever the key.
        value = string.Empty;
        return false;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        yield break;
    }

    public IEnumerator<string> GetEnumerator()
    {
        yield break;
    }

    IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator()
    {
        yield break;
    }
}
