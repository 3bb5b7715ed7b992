/// <summary>
/// A public-key pair of numbers: the modulus (GetFirst) and the exponent (GetSecond), with a flag
/// that says whether the exponent is the private one.
/// </summary>
internal sealed class FlaggedPair
{
    private readonly bool isPrivate;

    private readonly BigNumber first;

    private readonly BigNumber second;

    public FlaggedPair(bool isPrivate, BigNumber first, BigNumber second)
    {
        this.isPrivate = isPrivate;
        this.first = first;
        this.second = second;
    }

    public bool IsPrivate()
    {
        return this.isPrivate;
    }

    public BigNumber GetFirst()
    {
        return this.first;
    }

    public BigNumber GetSecond()
    {
        return this.second;
    }
}
