/*
 * Wraps an enum value as an ObjectWrapper, keeps it non-null, and lets other wrapped values
 * overwrite it. Merge converts numeric or enum wrappers into the enum type fixed at construction
 * through Enum.ToObject, so the value changes while the type stays the same. Clone copies both the
 * value and the target type.
 */
using System;

internal sealed partial class EnumBox : ObjectWrapper
{
    private Enum target;

    private EnumBox() : base(ValueKind.Enum)
    {
    }

    public EnumBox(Enum value) : this()
    {
        // A null argument falls back to the single member of DefaultValue2, so Target is never
        // null after construction.
        target = value ?? DefaultValue2.Value;
    }

    public Enum Target
    {
        get { return target; }
        set
        {
            if (value == null)
            {
                throw new ArgumentException();
            }

            target = value;
        }
    }

    public override object GetValue()
    {
        return Target;
    }

    public override void SetValue(object value)
    {
        // The text of value is parsed as a member name or number of the current enum type, so
        // SetValue cannot change the type.
        Target = (Enum)Enum.Parse(Target.GetType(), value.ToString());
    }

    public override ObjectWrapper Merge(ObjectWrapper other)
    {
        SetTargetType(other.GetTargetType());
        switch (other.GetKind())
        {
            // Each numbered kind casts other to its matching wrapper and converts that number; a
            // number with no named member still yields a value of this enum type.
            case 1:
                Target = (Enum)Enum.ToObject(target.GetType(), ((IntValueBox)other).Value());
                break;
            case 2:
                Target = (Enum)Enum.ToObject(target.GetType(), ((CktNode)other).Value());
                break;
            case 3:
                Target = (Enum)Enum.ToObject(target.GetType(), ((LongValue)other).Value());
                break;
            case 5:
                Target = (Enum)Enum.ToObject(target.GetType(), ((SByteValue)other).SignedValue());
                break;
            case 6:
                Target = (Enum)Enum.ToObject(target.GetType(), ((Int16Value)other).UnsignedValue());
                break;
            case 9:
                Target = (Enum)Enum.ToObject(target.GetType(), ((UIntValue)other).GetValue7());
                break;
            case 14:
                Target = (Enum)Enum.ToObject(target.GetType(), ((ByteValue)other).GetValue6());
                break;
            case 19:
                Target = (Enum)Enum.ToObject(target.GetType(), ((ULongValue)other).GetValue3());
                break;
            case 20:
                Target = (Enum)Enum.ToObject(target.GetType(), ((Int64Value)other).Value());
                break;
            case 25:
            {
                Type enumType = target.GetType();
                Enum value = ((EnumBox)other).Target;
                // The same enum type is assigned directly; a different enum type is converted
                // through its number, e.g. a value 2 of another enum becomes 2 of this one.
                if (value.GetType() == enumType)
                {
                    Target = value;
                }
                else
                {
                    Target = (Enum)Enum.ToObject(enumType, value);
                }

                break;
            }
            default:
                // Any other kind is rejected, but only after SetTargetType has already taken
                // other's target type.
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }

    public override ObjectWrapper Clone()
    {
        EnumBox clone = new EnumBox(target);
        clone.SetTargetType(GetTargetType());
        return clone;
    }

    private enum DefaultValue2
    {
        Value = 0,
    }
}
