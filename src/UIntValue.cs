/*
 * Holds an unsigned 32-bit value behind the ObjectWrapper interface, tagged with kind UInt32. A
 * value arrives in one of two ways. SetValue(object) converts a boxed primitive. Merge reads
 * another wrapper according to its reported kind and also takes that wrapper's target type. Clone
 * copies both the value and the target type into a new instance.
 */
using System;

internal sealed class UIntValue : ObjectWrapper
{
  private uint storedValue;

  public UIntValue() : base(ValueKind.UInt32)
  {
  }

  public uint GetValue7()
  {
    return this.storedValue;
  }

  public void SetValue(uint value)
  {
    storedValue = value;
  }

  public override object GetValue()
  {
    return GetValue7();
  }

  /// <summary>
  /// Known numeric types are converted by explicit cast. In the default unchecked context, an int
  /// -1 becomes 4294967295 and a float 3.9 becomes 3. Any other type goes through Convert.ToUInt32,
  /// which throws on unconvertible or out-of-range input.
  /// </summary>
  public override void SetValue(object value)
  {
    if (value is short)
    {
      SetValue((uint) (short) value);
      return;
    }

    if (value is int)
    {
      SetValue((uint) (int) value);
      return;
    }

    if (value is long)
    {
      SetValue((uint) (long) value);
      return;
    }

    if (value is ulong)
    {
      SetValue((uint) (ulong) value);
      return;
    }

    if (value is float)
    {
      SetValue((uint) (float) value);
      return;
    }

    if (value is double)
    {
      SetValue((uint) (double) value);
      return;
    }

    SetValue(Convert.ToUInt32(value));
  }

  public override ObjectWrapper Clone()
  {
    var copy = new UIntValue();
    copy.SetValue(this.storedValue);
    copy.SetTargetType(GetTargetType());
    return copy;
  }

  /// <summary>
  /// Takes the other wrapper's target type first, then casts it to the class that matches its
  /// reported kind. A wrapper of a different class throws InvalidCastException, and an unlisted
  /// kind throws. Returning this lets calls chain.
  /// </summary>
  public override ObjectWrapper Merge(ObjectWrapper value)
  {
    this.SetTargetType(value.GetTargetType());
    switch (value.GetKind())
    {
      case ValueKind.Boolean:
        // A Boolean becomes 1 for true and 0 for false.
        this.SetValue(Convert.ToUInt32(((BoolOption) value).Flag()));
        break;
      case ValueKind.Byte:
        this.SetValue(((ByteValue)value).GetValue6());
        break;
      case ValueKind.Char:
      {
        this.SetValue(((Int64Value)value).Value());
        break;
      }
      case ValueKind.Int32:
        this.SetValue((uint) ((IntValueBox) value).Value());
        break;
      case ValueKind.SByte:
      {
        this.SetValue((uint) ((SByteValue) value).SignedValue());
        break;
      }
      case ValueKind.Int16:
        this.SetValue(((Int16Value)value).UnsignedValue());
        break;
      case ValueKind.UInt32:
      {
        this.SetValue(((UIntValue) value).GetValue7());
        break;
      }
      case ValueKind.Int64:
      {
        this.SetValue((uint) ((LongValue) value).Value());
        break;
      }
      case ValueKind.UInt64:
        this.SetValue((uint) ((ULongValue) value).GetValue3());
        break;
      case ValueKind.Enum:
        this.SetValue(Convert.ToUInt32(((EnumBox)value).Target));
        break;
      case ValueKind.Object:
        this.SetValue(Convert.ToUInt32(((CktNode) value).Value()));
        break;
      case ValueKind.IntPtr:
        this.SetValue((uint) (int)((IntPtrValue)value).Value());
        break;
      case ValueKind.UIntPtr:
      {
        this.SetValue((uint) (UIntPtr) ((NativeIntValue) value).GetValue4());
        break;
      }
      case ValueKind.Single:
        this.SetValue((uint) ((FloatValue) value).Value());
        break;
      case ValueKind.Double:
        this.SetValue((uint) ((DoubleValue) value).GetValue2());
        break;
      default:
        throw new ArgumentOutOfRangeException();
    }

    return this;
  }
}
