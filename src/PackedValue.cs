/// <summary>
/// Pairs an int value with a byte flag that is fixed at construction, as a value type whose
/// equality, hashing and text use only the int value.
/// </summary>
internal struct PackedValue
{
    private int value;

    private readonly byte flag;

    public PackedValue(int value, byte flag) : this()
    {
        SetValue(value);
        this.flag = flag;
    }

    public int GetValue()
    {
        return value;
    }

    /// <summary>
    /// As this is a struct, calling it on a copy, such as one returned from a method, leaves the
    /// original unchanged.
    /// </summary>
    public void SetValue(int newValue)
    {
        value = newValue;
    }

    public byte GetFlag()
    {
        return flag;
    }

    public override bool Equals(object obj)
    {
        if (obj is PackedValue other)
        {
            return IsEqualTo(other);
        }
        return false;
    }

    /// <summary>
    /// The flag is ignored, so (5, 1) and (5, 2) compare equal and hash alike.
    /// </summary>
    public bool IsEqualTo(PackedValue other)
    {
        return other.GetValue() == GetValue();
    }

    public static bool operator ==(PackedValue left, PackedValue right)
    {
        return left.IsEqualTo(right);
    }

    public static bool operator !=(PackedValue left, PackedValue right)
    {
        return !(left == right);
    }

    public override int GetHashCode()
    {
        return GetValue().GetHashCode();
    }

    public override string ToString()
    {
        return GetValue().ToString();
    }
}
