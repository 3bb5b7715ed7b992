using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The header names a member is read and written under. A prefix given by a referencing map goes in
/// front of every name when they are enumerated.
/// </summary>
internal sealed class MemberNameCollection : IEnumerable<string>
{
    private readonly List<string> names = new List<string>();

    private string prefix;

    public int Count()
    {
        return names.Count;
    }

    public void Add(string name)
    {
        names.Add(name);
    }

    public void AddRange(IEnumerable<string> values)
    {
        names.AddRange(values);
    }

    public void SetPrefix(string value)
    {
        prefix = value;
    }

    public void Clear()
    {
        names.Clear();
    }

    public IEnumerator<string> GetEnumerator()
    {
        foreach (string name in names)
        {
            yield return prefix + name;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
