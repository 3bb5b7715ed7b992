using System;

/// <summary>
/// Names the converter of one member, which HandlerRegistry.GetMemberHandler then uses instead of
/// the converter of the member's type.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
internal sealed class MemberConverterAttribute : Attribute
{
    private readonly ParameterBinder converter;

    public MemberConverterAttribute(Type converterType)
    {
        converter = (ParameterBinder)ArrayFactory.CreateInstance(converterType);
    }

    public ParameterBinder GetConverter()
    {
        return converter;
    }
}
