/*
 * Attribute for a property or field that carries one or more names; the single-name constructor
 * wraps its argument in a one-element array.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
internal sealed class NamesAttribute : Attribute
{
    private string[] names;

    public NamesAttribute(string name)
    {
        Names(new string[] { name });
    }

    public NamesAttribute(params string[] names)
    {
        Names(names);
    }

    public string[] Names()
    {
        return names;
    }

    private void Names(string[] value)
    {
        names = value;
    }
}
