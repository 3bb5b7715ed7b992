/*
 * Holds a single byte behind the ObjectWrapper interface and converts other numeric values and
 * wrappers into it. Clone copies the value and the target type. Merge overwrites this instance
 * from another wrapper and returns it.
 */
using System;

internal sealed class ByteValue : ObjectWrapper
{
	private byte value;

	public ByteValue()
		: base(ValueKind.Byte)
	{
	}

	public byte GetValue6()
	{
		return value;
	}

	public void SetValue(byte newValue)
	{
		value = newValue;
	}

	public override ObjectWrapper Clone()
	{
		ByteValue copy = new ByteValue();
		copy.SetValue(value);
		copy.SetTargetType(GetTargetType());
		return copy;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override object GetValue()
	{
		return GetValue6();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override void SetValue(object newValue)
	{
		// Listed integer and floating types go through an explicit cast, which in an unchecked
		// context keeps the low 8 bits (int 300 becomes 44) and drops fractions (3.9 becomes 3).
		// Anything else goes to Convert.ToByte, which rounds and throws OverflowException when the
		// value is out of range.
		switch (newValue)
		{
		case short num3:
			SetValue((byte)num3);
			break;
		case int num4:
			SetValue((byte)num4);
			break;
		case long num5:
			SetValue((byte)num5);
			break;
		case ushort num2:
			SetValue((byte)num2);
			break;
		case uint num:
			SetValue((byte)num);
			break;
		case ulong num6:
			SetValue((byte)num6);
			break;
		case float num10:
			SetValue((byte)num10);
			break;
		case double num9:
			SetValue((byte)num9);
			break;
		default:
			SetValue(Convert.ToByte(newValue));
			break;
		}
	}

	public override ObjectWrapper Merge(ObjectWrapper other)
	{
		// The target type is taken before the switch, so it has already changed when an
		// unsupported kind throws ArgumentOutOfRangeException below.
		SetTargetType(other.GetTargetType());
		// Each kind code is paired with the wrapper class its branch casts to; a wrapper whose
		// class does not match its code throws InvalidCastException.
		switch (other.GetKind())
		{
		case 0:
			SetValue((byte)((DoubleValue)other).GetValue2());
			break;
		case 1:
			SetValue((byte)((IntValueBox)other).Value());
			break;
		case 2:
			SetValue(Convert.ToByte(((CktNode)other).Value()));
			break;
		case 3:
			SetValue((byte)((LongValue)other).Value());
			break;
		case 4:
			SetValue((byte)(int)((IntPtrValue)other).Value());
			break;
		case 5:
			SetValue((byte)((SByteValue)other).SignedValue());
			break;
		case 6:
			SetValue((byte)((Int16Value)other).UnsignedValue());
			break;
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
		default:
			throw new ArgumentOutOfRangeException();
		case 9:
			SetValue((byte)((UIntValue)other).GetValue7());
			break;
		case 25:
			SetValue(Convert.ToByte(((EnumBox)other).Target));
			break;
		case 13:
			SetValue(Convert.ToByte(((BoolOption)other).Flag()));
			break;
		case 14:
			SetValue(((ByteValue)other).GetValue6());
			break;
		case 15:
			SetValue((byte)(uint)((NativeIntValue)other).GetValue4());
			break;
		case 19:
			SetValue((byte)((ULongValue)other).GetValue3());
			break;
		case 24:
			SetValue((byte)((FloatValue)other).Value());
			break;
		case 20:
			SetValue((byte)((Int64Value)other).Value());
			break;
		}
		return this;
	}
}
