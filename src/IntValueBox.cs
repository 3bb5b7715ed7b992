/*
 * Wraps an int under the Int32 value kind and converts other values into it. SetValue takes boxed
 * primitives, and Merge takes another wrapper chosen by its kind code.
 */
using System;

internal sealed partial class IntValueBox : ObjectWrapper
{
	public IntValueBox()
		: base(ValueKind.Int32)
	{
	}

	public IntValueBox(int value)
		: this()
	{
		number = value;
	}

	public int Value()
	{
		return number;
	}

	public void Value(int value)
	{
		number = value;
	}

	public override object GetValue()
	{
		return Value();
	}

	/// <summary>
	/// The casts are unchecked, so long 4294967297 wraps to 1, and a float or double loses its
	/// fraction, 2.9 giving 2. Any other type, including int and decimal, goes through
	/// Convert.ToInt32, which rounds halves to even and throws on overflow.
	/// </summary>
	public override void SetValue(object value)
	{
		if (value is long)
		{
			Value((int)(long)value);
		}
		else if (value is ushort)
		{
			Value((ushort)value);
		}
		else if (value is uint)
		{
			Value((int)(uint)value);
		}
		else if (value is ulong)
		{
			Value((int)(ulong)value);
		}
		else if (value is float)
		{
			Value((int)(float)value);
		}
		else if (value is double)
		{
			Value((int)(double)value);
		}
		else
		{
			Value(Convert.ToInt32(value));
		}
	}

	public override ObjectWrapper Clone()
	{
		IntValueBox copy = new IntValueBox();
		copy.Value(number);
		copy.SetTargetType(GetTargetType());
		return copy;
	}

	public override ObjectWrapper Merge(ObjectWrapper value)
	{
		// The target type is taken over before the switch, so a kind that throws still leaves it
		// changed.
		SetTargetType(value.GetTargetType());
		switch (value.GetKind())
		{
		case 13:
			Value(Convert.ToByte(((BoolOption)value).Flag()));
			break;
		case 14:
			Value(((ByteValue)value).GetValue6());
			break;
		case 20:
			Value(((Int64Value)value).Value());
			break;
		case 1:
			Value(((IntValueBox)value).Value());
			break;
		case 5:
			Value(((SByteValue)value).SignedValue());
			break;
		case 6:
			Value(((Int16Value)value).UnsignedValue());
			break;
		case 3:
			Value(Convert.ToInt32(((LongValue)value).Value()));
			break;
		case 25:
			Value(Convert.ToInt32(((EnumBox)value).Target));
			break;
		case 2:
			Value(Convert.ToInt32(((CktNode)value).Value()));
			break;
		case 4:
			Value((int)((IntPtrValue)value).Value());
			break;
		case 15:
			Value((int)(uint)((NativeIntValue)value).GetValue4());
			break;
		case 24:
			Value((int)((FloatValue)value).Value());
			break;
		case 0:
			Value((int)((DoubleValue)value).GetValue2());
			break;
		case 19:
			Value((int)((ULongValue)value).GetValue3());
			break;
		case 9:
			Value((int)((UIntValue)value).GetValue7());
			break;
		// Every kind not handled above throws, whether it is listed here or not.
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

	private int number;
}
