using System;

/// <summary>
/// The native signed integer slot of the value wrappers; NativeIntValue is its unsigned twin.
/// </summary>
internal sealed class IntPtrValue : ObjectWrapper
{
    private IntPtr pointer;

    public IntPtrValue() : base(ValueKind.IntPtr)
    {
    }

    public IntPtr Value()
    {
        return pointer;
    }

    public void Value(IntPtr value)
    {
        pointer = value;
    }

    public override object GetValue()
    {
        return Value();
    }

    public override void SetValue(object value)
    {
        // Throws if the boxed object is not an IntPtr, as NativeIntValue does for UIntPtr.
        Value((IntPtr)value);
    }

    public override ObjectWrapper Clone()
    {
        IntPtrValue copy = new IntPtrValue();
        copy.Value(pointer);
        // The target type is copied too, so the clone converts to the same type.
        copy.SetTargetType(GetTargetType());
        return copy;
    }

    public override ObjectWrapper Merge(ObjectWrapper other)
    {
        // The target type is taken before the value, so it changes even when the kind below
        // throws.
        SetTargetType(other.GetTargetType());
        switch (other.GetKind())
        {
            case ValueKind.Double:
                // The cast to long drops the fraction toward zero: 2.9 gives 2 and -2.9 gives -2.
                Value((IntPtr)(long)((DoubleValue)other).GetValue2());
                break;
            case ValueKind.Int32:
                Value((IntPtr)((IntValueBox)other).Value());
                break;
            case ValueKind.Object:
                // Convert.ToInt64 throws for values that are not numbers or numeric text.
                Value((IntPtr)Convert.ToInt64(((CktNode)other).Value()));
                break;
            case ValueKind.Int64:
                Value((IntPtr)((LongValue)other).Value());
                break;
            case ValueKind.IntPtr:
                Value(((IntPtrValue)other).Value());
                break;
            case ValueKind.SByte:
                Value((IntPtr)((SByteValue)other).SignedValue());
                break;
            case ValueKind.Int16:
                Value((IntPtr)((Int16Value)other).UnsignedValue());
                break;
            case ValueKind.UInt32:
                // Widened through long, so 4000000000 stays positive.
                Value((IntPtr)(long)((UIntValue)other).GetValue7());
                break;
            case ValueKind.Byte:
                Value((IntPtr)((ByteValue)other).GetValue6());
                break;
            case ValueKind.UIntPtr:
                // Values above long.MaxValue wrap through long, so UIntPtr's largest 64-bit value
                // becomes -1.
                Value((IntPtr)(long)(ulong)((NativeIntValue)other).GetValue4());
                break;
            case ValueKind.UInt64:
                // ulong.MaxValue wraps to -1 through long.
                Value((IntPtr)(long)((ULongValue)other).GetValue3());
                break;
            case ValueKind.Char:
                // A char gives its code, so 'A' becomes 65.
                Value((IntPtr)((Int64Value)other).Value());
                break;
            case ValueKind.Single:
                // The fraction is dropped through long, so 3.7f gives 3.
                Value((IntPtr)(long)((FloatValue)other).Value());
                break;
            case ValueKind.Enum:
                // Convert.ToInt64 throws OverflowException for a ulong-based enum value above
                // long.MaxValue.
                Value((IntPtr)Convert.ToInt64(((EnumBox)other).Target));
                break;
            default:
                // Boolean has no case here, unlike in Int64Value, so a bool wrapper throws.
                throw new ArgumentOutOfRangeException();
        }
        return this;
    }
}
