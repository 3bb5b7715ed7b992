/// <summary>
/// A string transform that leaves the text unchanged
/// </summary>
internal sealed class PassThroughString : StringTransform
{
    protected override string Format(string value)
    {
        // Returns the input itself, null included.
        return value;
    }
}
