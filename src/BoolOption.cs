/*
 * Holds a single boolean for the value-wrapper hierarchy and reports the Boolean kind to the base
 * constructor. GetValue and SetValue expose the flag as an object, SetValue converting its input
 * through Convert.ToBoolean. Merge overwrites both the target type and the flag from another
 * wrapper of any listed kind, while Clone copies the same two pieces of state into a fresh
 * instance.
 */
using System;

internal sealed class BoolOption : ObjectWrapper
{
    /// <summary>
    /// A new instance reads as false until Flag, SetValue or Merge assigns it.
    /// </summary>
    private bool flag = false;
    public BoolOption() : base(ValueKind.Boolean)
    {
    }
    public bool Flag()
    {
        return flag;
    }
    public void Flag(bool value)
    {
        flag = value;
    }

    public override object GetValue()
    {
        return Flag();
    }
    public override void SetValue(object value)
    {
        // Convert.ToBoolean maps numbers to true when nonzero and parses "True" or "False"
        // strings, ignoring case; other strings or types throw.
        Flag(Convert.ToBoolean(value));
    }
    /// <summary>
    /// Mutates and returns this instance rather than a copy. The target type is replaced before the
    /// kind switch, so an unlisted kind throws only after that change. Numeric kinds become true
    /// when nonzero: an Int32 holding 5 gives true, and 0 gives false.
    /// </summary>
    public override ObjectWrapper Merge(ObjectWrapper newVar)
    {
        this.SetTargetType(newVar.GetTargetType());
        switch (newVar.GetKind())
        {
            case ValueKind.Boolean:
                this.Flag(((BoolOption)newVar).Flag());
                break;
            case ValueKind.Int32:
                this.Flag(Convert.ToBoolean(((IntValueBox)newVar).Value()));
                break;
            case ValueKind.Int64:
                this.Flag(Convert.ToBoolean(((LongValue)newVar).Value()));
                break;
            case ValueKind.Char:
                this.Flag(Convert.ToBoolean(((Int64Value)newVar).Value()));
                break;
            case ValueKind.UInt32:
                this.Flag(Convert.ToBoolean(((UIntValue)newVar).GetValue7()));
                break;
            case ValueKind.UInt64:
                this.Flag(Convert.ToBoolean(((ULongValue)newVar).GetValue3()));
                break;
            case ValueKind.Int16:
                this.Flag(Convert.ToBoolean(((Int16Value)newVar).UnsignedValue()));
                break;
            case ValueKind.IntPtr:
                // Pointer kinds compare against zero directly because Convert.ToBoolean has no
                // IntPtr or UIntPtr overload.
                this.Flag(((IntPtrValue)newVar).Value() != IntPtr.Zero);
                break;
            case ValueKind.UIntPtr:
                this.Flag(((NativeIntValue)newVar).GetValue4() != UIntPtr.Zero);
                break;
            case ValueKind.Object:
                this.Flag(Convert.ToBoolean(((CktNode)newVar).Value()));
                break;
            case ValueKind.SByte:
                this.Flag(Convert.ToBoolean(((SByteValue)newVar).SignedValue()));
                break;
            case ValueKind.Byte:
                this.Flag(Convert.ToBoolean(((ByteValue)newVar).GetValue6()));
                break;
            case ValueKind.Enum:
                this.Flag(Convert.ToBoolean(((EnumBox)newVar).Target));
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return this;
    }
    /// <summary>
    /// The copy carries the target type as well as the flag, so Merge and Clone leave instances in
    /// matching state.
    /// </summary>
    public override ObjectWrapper Clone()
    {
        var ret = new BoolOption();
        ret.Flag(this.flag);
        ret.SetTargetType(this.GetTargetType());
        return ret;
    }
}
