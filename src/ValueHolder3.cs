/// <summary>
/// Holds three independent numeric slots, a float, an int and a long, each read through a public
/// getter and written through a non-public setter; each slot stays zero until it is set.
/// </summary>
internal sealed class ValueHolder3
{
    private float singleValue;
    private int int32Value;
    private long int64Value;

    public float GetSingle()
    {
        return this.singleValue;
    }

    protected internal void SetSingle(float value)
    {
        this.singleValue = value;
    }

    public int GetInt32()
    {
        return this.int32Value;
    }

    internal void SetInt32(int value)
    {
        this.int32Value = value;
    }

    public long GetInt64()
    {
        return this.int64Value;
    }

    internal void SetInt64(long value)
    {
        this.int64Value = value;
    }
}
