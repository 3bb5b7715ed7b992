using System;

/// <summary>
/// Reads a Nullable&lt;T&gt;: an empty field, or one equal to a null text of the member, is null;
/// anything else goes to T's converter, which also writes the value.
/// </summary>
internal sealed class NullableHandler : BaseConverter
{
    private readonly ParameterBinder underlyingConverter;

    public NullableHandler(Type type, HandlerRegistry registry)
    {
        underlyingConverter = registry.ResolveHandler(Nullable.GetUnderlyingType(type));
    }

    public override object ConvertFromString(string text, Context context, MemberMap memberMap)
    {
        if (string.IsNullOrEmpty(text) || memberMap.GetOptions().Markers().Contains(text))
        {
            return null;
        }
        return underlyingConverter.ConvertFromString(text, context, memberMap);
    }

    public override string ConvertToString(object value, Target target, MemberMap memberMap)
    {
        return underlyingConverter.ConvertToString(value, target, memberMap);
    }
}
