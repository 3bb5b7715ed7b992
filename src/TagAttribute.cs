/*
 * Attribute for a property or field that may appear at most once and is inherited. It carries one
 * arbitrary object value, fixed when the attribute is constructed.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
internal sealed class TagAttribute : Attribute
{
    private object tagValue;

    public TagAttribute(object value)
    {
        SetTagValue(value);
    }

    public object GetTagValue()
    {
        return tagValue;
    }

    private void SetTagValue(object value)
    {
        tagValue = value;
    }
}
