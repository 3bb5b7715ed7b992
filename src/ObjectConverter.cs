/*
 * Implements IFormatterConverter over the serializer's node model. Convert(object, Type) hands a
 * Node2 to the TypeResolver with the stored type info and options. The TypeCode overload and each
 * ToXxx method convert a primitive's wrapped value with System.Convert under the invariant
 * culture.
 */
using System;
using System.Globalization;

internal sealed class ObjectConverter : System.Runtime.Serialization.IFormatterConverter
{
    private readonly TypeResolver resolver;
    private readonly ReflectedTypeInfo typeInfo;
    private readonly ConversionOptions options;

    public ObjectConverter(TypeResolver resolver, ReflectedTypeInfo typeInfo, ConversionOptions options)
    {
        // resolver and typeInfo must be non-null; options is stored as given, without a check.
        Guard.RequireNotNull(resolver, StringTable.Lookup(1354069999));
        Guard.RequireNotNull(typeInfo, StringTable.Lookup(1354086830));
        this.resolver = resolver;
        this.typeInfo = typeInfo;
        this.options = options;
    }

    private T ConvertValue<T>(object value)
    {
        Guard.RequireNotNull(value, StringTable.Lookup(1354069541));
        // The cast requires a PrimitiveValue, so any other object throws InvalidCastException
        // before conversion. The invariant culture means a wrapped string "1.5" becomes 1.5
        // whatever the current culture is.
        return (T) System.Convert.ChangeType(((PrimitiveValue)value).GetValue(), typeof(T), CultureInfo.InvariantCulture);
    }

    public object Convert(object value, Type type)
    {
        Node2 node = null;
        Guard.RequireNotNull(value, StringTable.Lookup(1354069541));
        // Only Node2 instances are accepted; anything else throws ArgumentException instead of
        // being converted directly.
        if ((value as Node2) == null)
        {
            throw new ArgumentException(StringTable.Lookup(1354086813), StringTable.Lookup(1354086786));
        }
        node = (Node2) value;
        return this.resolver.ConvertNode(node, type, this.typeInfo, this.options);
    }

    public object Convert(object value, TypeCode typeCode)
    {
        PrimitiveValue primitive = null;
        Guard.RequireNotNull(value, StringTable.Lookup(1354069541));
        primitive = value as PrimitiveValue;
        // Unlike ConvertValue, a value that is not a PrimitiveValue goes to ChangeType as it is,
        // so a plain int or string still converts.
        object converted = (primitive != null) ? primitive.GetValue() : value;
        return System.Convert.ChangeType(converted, typeCode, CultureInfo.InvariantCulture);
    }

    public bool ToBoolean(object value)
    {
        // Each ToXxx method is a typed ConvertValue call and shares its PrimitiveValue
        // requirement.
        return this.ConvertValue<bool>(value);
    }

    public byte ToByte(object value)
    {
        return this.ConvertValue<byte>(value);
    }

    public char ToChar(object value)
    {
        return this.ConvertValue<char>(value);
    }

    public DateTime ToDateTime(object value)
    {
        return this.ConvertValue<DateTime>(value);
    }

    public decimal ToDecimal(object value)
    {
        return this.ConvertValue<decimal>(value);
    }

    public double ToDouble(object value)
    {
        return this.ConvertValue<double>(value);
    }

    public short ToInt16(object value)
    {
        return this.ConvertValue<short>(value);
    }

    public int ToInt32(object value)
    {
        return this.ConvertValue<int>(value);
    }

    public long ToInt64(object value)
    {
        return this.ConvertValue<long>(value);
    }

    public sbyte ToSByte(object value)
    {
        return this.ConvertValue<sbyte>(value);
    }

    public float ToSingle(object value)
    {
        return this.ConvertValue<float>(value);
    }

    public string ToString(object value)
    {
        return this.ConvertValue<string>(value);
    }

    public ushort ToUInt16(object value)
    {
        return this.ConvertValue<ushort>(value);
    }

    public uint ToUInt32(object value)
    {
        return this.ConvertValue<uint>(value);
    }

    public ulong ToUInt64(object value)
    {
        return this.ConvertValue<ulong>(value);
    }
}
