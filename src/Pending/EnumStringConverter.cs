// The EnumStringConverter class of src/CalroVan.Source.cs, standing in while that file is left out of the
// build for its value boxes, so that HandlerRegistry can read enums. It goes when that file comes in.
using System;

/// <summary>
/// Turns text into a value of the given enum type and rejects any type that is not an enum.
/// </summary>
internal sealed class EnumStringConverter : BaseConverter
{
    public EnumStringConverter(Type enumType)
    {
        if (!typeof(Enum).IsAssignableFrom(enumType))
        {
            throw new ArgumentException(StringTable.Lookup(1354043483) + enumType.FullName + StringTable.Lookup(1354041504));
        }
        this._enumType = enumType;
    }

    public override object __n7c63e75336e51cf9e6cd47b6(string text, Context context, MemberMap map)
    {
        var result = default(object);
        try
        {
            // Matching ignores case. Enum.Parse also accepts numeric text and comma-separated
            // names. Any failure, including null text, falls back to the base converter instead of
            // throwing.
            var enumValue = Enum.Parse(this._enumType, text, true);
            result = enumValue;
        }
        catch
        {
            var baseFallback = base.__n7c63e75336e51cf9e6cd47b6(text, context, map);
            result = baseFallback;
        }
        return result;
    }

    private readonly Type _enumType;
}
