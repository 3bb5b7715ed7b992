/*
 * Holds a ushort as an ObjectWrapper of kind Int16, converting boxed numbers and other wrappers
 * into it and cloning itself.
 */
using System;

internal sealed class Int16Value : ObjectWrapper
{
	private ushort number;

	public Int16Value()
		: base(ValueKind.Int16)
	{
	}

	public ushort UnsignedValue()
	{
		return number;
	}

    public void UnsignedValue(ushort newValue)
    {
        number = newValue;
    }

    public override object GetValue()
	{
		return UnsignedValue();
	}

	public override void SetValue(object value)
	{
		// Known numeric types are cast directly, so in an unchecked context out-of-range values
		// wrap instead of throwing: short -1 becomes 65535 and int 70000 becomes 4464. Floating
		// values lose their fraction.
		if (value is short)
		{
			UnsignedValue((ushort)(short)value);
			return;
		}
		if (value is int)
		{
			UnsignedValue((ushort)(int)value);
			return;
		}
		if (value is long)
		{
			UnsignedValue((ushort)(long)value);
			return;
		}
		if (value is uint)
		{
			UnsignedValue((ushort)(uint)value);
			return;
		}
		if (value is ulong)
		{
			UnsignedValue((ushort)(ulong)value);
			return;
		}
		if (value is float)
		{
			UnsignedValue((ushort)(float)value);
			return;
		}
		if (value is double)
		{
			UnsignedValue((ushort)(double)value);
			return;
		}
		// Any other type goes through Convert.ToUInt16, which throws OverflowException for
		// out-of-range numbers.
		UnsignedValue(Convert.ToUInt16(value));
	}

	/// <summary>
	/// The copy keeps both the value and the target type.
	/// </summary>
	public override ObjectWrapper Clone()
	{
		Int16Value copy = new Int16Value();
		copy.UnsignedValue(number);
		copy.SetTargetType(GetTargetType());
		return copy;
	}

	public override ObjectWrapper Merge(ObjectWrapper other)
	{
		// The target type is taken from other before the kind check, so it changes even when an
		// unsupported kind throws.
		this.SetTargetType(other.GetTargetType());
		switch (other.GetKind())
		{
		// Each supported kind is cast to its wrapper type, and its value is narrowed to ushort by
		// cast or Convert.
		case 13:
			UnsignedValue(Convert.ToByte(((BoolOption)other).Flag()));
			break;
		case 14:
			UnsignedValue(((ByteValue)other).GetValue6());
			break;
		case 20:
			UnsignedValue(((Int64Value)other).Value());
			break;
		case 1:
			UnsignedValue((ushort)((IntValueBox)other).Value());
			break;
		case 5:
			UnsignedValue((ushort)((SByteValue)other).SignedValue());
			break;
		case 6:
			UnsignedValue(((Int16Value)other).UnsignedValue());
			break;
		case 9:
			UnsignedValue((ushort)((UIntValue)other).GetValue7());
			break;
		case 3:
			UnsignedValue((ushort)((LongValue)other).Value());
			break;
		case 19:
			UnsignedValue((ushort)((ULongValue)other).GetValue3());
			break;
		case 25:
			UnsignedValue(Convert.ToUInt16(((EnumBox)other).Target));
			break;
		case 2:
			UnsignedValue(Convert.ToUInt16(((CktNode)other).Value()));
			break;
		case 4:
			UnsignedValue((ushort)(int)((IntPtrValue)other).Value());
			break;
		case 15:
			UnsignedValue((ushort)(uint)((NativeIntValue)other).GetValue4());
			break;
		case 24:
			UnsignedValue((ushort)((FloatValue)other).Value());
			break;
		case 0:
			UnsignedValue((ushort)((DoubleValue)other).GetValue2());
			break;
		// Every kind not handled above throws ArgumentOutOfRangeException.
		default:
		case 7:
		case 8:
		case 10:
		case 11:
		case 12:
		case 16:
		case 17:
		case 18:
		case 21:
		case 22:
		case 23:
			throw new ArgumentOutOfRangeException();
		}
		return this;
	}
}
