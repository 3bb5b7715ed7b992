using System;
using System.Linq;

/// <summary>
/// The converter for types with none of their own: a value is written with the member's first
/// format and culture when it is formattable, and text can't be read into it. The other
/// converters hand it what they can't convert.
/// </summary>
internal class BaseConverter : ParameterBinder
{
    public override object ConvertFromString(string text, Context row, MemberMap map)
    {
        throw new ResolveException(this, map, text, row.GetContext(), "The field '" + text + "' can't be converted by " + GetType().Name + ".");
    }

    public override string ConvertToString(object value, Target row, MemberMap map)
    {
        if (value == null)
        {
            return string.Empty;
        }
        if (value is IFormattable formattable)
        {
            string[] formats = map.GetOptions().Aliases();
            return formattable.ToString(formats?.FirstOrDefault(), map.GetOptions().Culture());
        }
        return value.ToString();
    }
}
