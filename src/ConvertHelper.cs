using System;
using System.Globalization;

internal static class ConvertHelper
{
    /// <summary>
    /// Converts a value to the target type: an enum from its number or name, a nullable through its
    /// underlying type, anything else through IConvertible or a cast.
    /// </summary>
    public static object ConvertOrCast(object value, CultureInfo culture, Type targetType)
    {
        if (targetType == typeof(object) || value == null)
        {
            return value;
        }
        Type type = Nullable.GetUnderlyingType(targetType) ?? targetType;
        if (type.IsInstanceOfType(value))
        {
            return value;
        }
        if (type.IsEnum)
        {
            return value is string text ? Enum.Parse(type, text, true) : Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type), culture));
        }
        if (value is IConvertible)
        {
            return Convert.ChangeType(value, type, culture);
        }
        throw new ArgumentException(MessageFormatter.FormatWith("Could not cast or convert from {0} to {1}.", CultureInfo.InvariantCulture, value.GetType(), targetType));
    }
}
