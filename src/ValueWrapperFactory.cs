/*
 * Picks an ObjectWriter for a value from the value's runtime kind: ExpandoObject first, then any
 * other dynamic object, then primitive types, else ActionBinder; all of them share the same
 * TableTextWriter.
 */
using System;
using System.Dynamic;
using System.Reflection;

internal sealed class ValueWrapperFactory
{
    private readonly TableTextWriter writer;

    public ValueWrapperFactory(TableTextWriter writer)
    {
        this.writer = writer;
    }

    public ObjectWriter CreateValueWrapper<T>(T value)
    {
        Type type = writer.GetValueType<T>(value);
        // ExpandoObject also implements IDynamicMetaObjectProvider, so this check has to come
        // before the general dynamic one.
        if (value is ExpandoObject)
        {
            return new ExpandoObjectWriter(writer);
        }

        if (value is IDynamicMetaObjectProvider)
        {
            return new DynamicObjectWriter(writer);
        }

        // Whether the type is primitive is judged from the type the writer reports, not from the
        // value's own GetType.
        if (type.GetTypeInfo().IsPrimitive)
        {
            return new ExpressionActionBuilder(writer);
        }

        return new ActionBinder(writer);
    }
}
