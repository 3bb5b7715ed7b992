/*
 * Marks a property or field with one or more binding names; the single-name constructor wraps its
 * argument in a one-element array, and Names returns the stored array itself.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
internal sealed class BindingNamesAttribute : Attribute
{
    private string[] names;

    public BindingNamesAttribute(string name)
    {
        SetNames(new string[] { name });
    }

    public BindingNamesAttribute(params string[] names)
    {
        SetNames(names);
    }

    public string[] Names()
    {
        return names;
    }

    private void SetNames(string[] value)
    {
        names = value;
    }
}
