using System;
using System.Runtime.CompilerServices;

internal sealed class ULongValue : ObjectWrapper
{
	public ULongValue()
		: base(ValueKind.UInt64)
	{
	}

	public ulong GetValue3()
	{
		return this.value;
	}

	public void SetValue(ulong value)
	{
		this.value = value;
	}

	[SpecialName]
	public override object GetValue()
	{
		return this.GetValue3();
	}

	[SpecialName]
	public override void SetValue(object value)
	{
		// Number casts run unchecked by default, so a negative value wraps, e.g. -1 becomes
		// 18446744073709551615, and float or double values lose their fraction.
		if (value is short)
		{
			this.SetValue((ulong)((short)value));
		}
		else if (value is int)
		{
			this.SetValue((ulong)((int)value));
		}
		else if (value is long)
		{
			this.SetValue((ulong)((long)value));
		}
		else if (value is float)
		{
			this.SetValue((ulong)((float)value));
		}
		else if (value is double)
		{
			this.SetValue((ulong)((double)value));
		}
		else
		{
			// Other types go through Convert, which throws on negative or out-of-range values
			// instead of wrapping.
			this.SetValue(Convert.ToUInt64(value));
		}
	}

	public override ObjectWrapper Clone()
	{
		ULongValue copy = new ULongValue();
		copy.SetValue(this.value);
		copy.SetTargetType(this.GetTargetType());
		return copy;
	}

	/// <summary>
	/// Takes the target type and value from another wrapper, chosen by its kind code. Codes not
	/// listed throw, and a code that does not match the actual class throws an invalid cast.
	/// </summary>
	public override ObjectWrapper Merge(ObjectWrapper value)
	{
		this.SetTargetType(value.GetTargetType());
		switch (value.GetKind())
		{
		case 0:
			this.SetValue((ulong)((DoubleValue)value).GetValue2());
			break;
		case 1:
			this.SetValue((ulong)((IntValueBox)value).Value());
			break;
		case 2:
			this.SetValue(Convert.ToUInt64(((CktNode)value).Value()));
			break;
		case 3:
			this.SetValue((ulong)((LongValue)value).Value());
			break;
		case 4:
			this.SetValue((ulong)(long)((IntPtrValue)value).Value());
			break;
		case 5:
			this.SetValue((ulong)((SByteValue)value).SignedValue());
			break;
		case 6:
			this.SetValue(((Int16Value)value).UnsignedValue());
			break;
		case 9:
			this.SetValue(((UIntValue)value).GetValue7());
			break;
		case 13:
			// A boolean becomes 1 or 0.
			this.SetValue(Convert.ToByte(((BoolOption)value).Flag()));
			break;
		case 14:
			this.SetValue(((ByteValue)value).GetValue6());
			break;
		case 15:
			this.SetValue(((NativeIntValue)value).GetValue4());
			break;
		case 19:
			this.SetValue(((ULongValue)value).GetValue3());
			break;
		case 20:
			this.SetValue(((Int64Value)value).Value());
			break;
		case 24:
			this.SetValue((ulong)((FloatValue)value).Value());
			break;
		case 25:
			this.SetValue(Convert.ToUInt64(((EnumBox)value).Target));
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
		return this;
	}

	private ulong value;
}
