/// <summary>
/// A string transform that leaves the text unchanged
/// </summary>
internal sealed class PassThroughString : StringTransform
{
    protected override string Transform(string value)
    {
        // Returns the input itself, null included.
        return value;
    }
}
