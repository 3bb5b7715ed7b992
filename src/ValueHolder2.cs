/// <summary>
/// Holds a single integer value.
/// </summary>
internal sealed class ValueHolder2
{
    /// <summary>
    /// Starts at zero until SetValue is called.
    /// </summary>
    private int _value;

    public int GetValue()
    {
        return _value;
    }

    public void SetValue(int value)
    {
        _value = value;
    }
}
