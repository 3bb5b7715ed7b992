/*
 * CreateFor chooses and fills a wrapper for a value: it maps the declared or runtime type to a
 * kind code through ValueKindTable, builds the matching subclass, then hands the value to
 * SetValue. Enum and kind 26 values skip SetValue and are boxed directly, and kinds 2 and 18 also
 * record a target type. Each instance keeps its kind code, fixed at construction, and an optional
 * target type.
 */
using System;

internal abstract class ObjectWrapper {

    /// <summary>
    /// Fixed by the subclass constructor and read back through GetKind.
    /// </summary>
    private readonly int kind;
    private Type targetType;

    public abstract object GetValue();
    public abstract void SetValue(object value);
    public abstract ObjectWrapper Merge(ObjectWrapper other);
    public abstract ObjectWrapper Clone();

    protected ObjectWrapper(int kind) {
        this.kind = kind;
    }

    public static ObjectWrapper CreateFor(object value, Type type) {
        // A value that is already a wrapper is returned unchanged and the type argument is
        // ignored.
        ObjectWrapper wrapper = value as ObjectWrapper;
        if (wrapper != null) {
            return wrapper;
        }
        if (type == null) {
            if (value != null) {
                type = value.GetType();
            } else {
                // With neither a type nor a value there is nothing to classify, so an empty
                // CktNode is returned.
                return new CktNode();
            }
        }
        type = ValueKindTable.StripByRef(type);
        int typeCode = ValueKindTable.GetKind(type);
        switch (typeCode) {
            case 7: wrapper = new StringValue();
                break;
            case 0: wrapper = new DoubleValue();
                break;
            case 24: wrapper = new FloatValue();
                break;
            case 13: wrapper = new BoolOption();
                break;
            case 22: wrapper = new DecimalValue();
                break;
            case 19: wrapper = new ULongValue();
                break;
            case 9: wrapper = new UIntValue();
                break;
            case 6: wrapper = new Int16Value();
                break;
            case 3: wrapper = new LongValue();
                break;
            case 1: wrapper = new IntValueBox();
                break;
            case 20: wrapper = new Int64Value();
                break;
            case 14: wrapper = new ByteValue();
                break;
            case 5: wrapper = new SByteValue();
                break;
            case 4: wrapper = new IntPtrValue();
                break;
            case 15: wrapper = new NativeIntValue();
                break;
            case 2: wrapper = new CktNode();
                // The runtime type is recorded only when it differs from object; a null value
                // leaves no target type.
                if (value != null && value.GetType() != ValueKindTable.ObjectType) {
                    wrapper.SetTargetType(value.GetType());
                }
                break;
            case 11: wrapper = new ArrayWrapper();
                break;
            case 25: Enum enumValue;
                if (value == null) {
                    // Without a value the enum's zero-initialized instance is used; Enum.ToObject
                    // converts an integral or enum value to the enum type.
                    enumValue = (Enum)Activator.CreateInstance(type);
                } else {
                    enumValue = (Enum)Enum.ToObject(type, value);
                }
                return new EnumBox(enumValue);
            case 18: CktNode node = new CktNode();
                node.SetTargetType(type);
                wrapper = node;
                break;
            case 26: if (value == null) {
                    value = Activator.CreateInstance(type);
                } else if (value.GetType() != type) {
                    // A failed conversion is swallowed and the original value is boxed as given.
                    try {
                        value = Convert.ChangeType(value, type);
                    }
                    catch {
                    }
                }
                return new ValueBox(value);
            default: wrapper = new CktNode();
                break;
        }
        // Null values skip SetValue, so each wrapper keeps its own initial value.
        if (value != null) {
            wrapper.SetValue(value);
        }
        return wrapper;
    }

    public int GetKind() {
        return kind;
    }

    public Type GetTargetType() {
        return targetType;
    }

    public void SetTargetType(Type type) {
        targetType = type;
    }
}
