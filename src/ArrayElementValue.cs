/*
 * Exposes one array element, picked by a long index, as a value source of kind 12. Reads and
 * writes pass straight through Array.GetValue and Array.SetValue, so the array itself is shared
 * with the caller. Merge and Clone carry the array, index, value type and target type between
 * instances.
 */
using System;

internal sealed class ArrayElementValue : TypedValueSource
{
	private Array array;

	private long index;

	public ArrayElementValue()
		: base(12)
	{
	}

	public Array GetArray()
	{
		return this.array;
	}

	public void SetArray(Array value)
	{
		this.array = value;
	}

	public long GetIndex()
	{
		return this.index;
	}

	public void SetIndex(long value)
	{
		this.index = value;
	}

	public override object TransferValue()
	{
		return this.array.GetValue(this.index);
	}

	public override void TransferValue(object value)
	{
		this.array.SetValue(value, this.index);
	}

	public override ObjectWrapper Merge(ObjectWrapper other)
	{
		// The target type is copied before the kind check, so an other of a different kind has
		// already changed it by the time ArgumentOutOfRangeException is thrown.
		this.SetTargetType(other.GetTargetType());
		if (other.GetKind() != 12)
		{
			throw new ArgumentOutOfRangeException();
		}
		ArrayElementValue source = (ArrayElementValue)other;
		this.SetArray(source.GetArray());
		this.SetIndex(source.GetIndex());
		this.SetValueType(source.GetValueType());
		return this;
	}

	public override ObjectWrapper Clone()
	{
		ArrayElementValue copy = new ArrayElementValue();
		copy.SetArray(this.array);
		copy.SetIndex(this.index);
		copy.SetValueType(this.GetValueType());
		copy.SetTargetType(this.GetTargetType());
		return copy;
	}

	public override bool StateChanged(TypedValueSource other)
	{
		ArrayElementValue source = (ArrayElementValue)other;
		// The array is compared by reference, so two distinct arrays with equal contents do not
		// match.
		return this.GetIndex() == source.GetIndex() && this.GetArray() == source.GetArray();
	}
}
