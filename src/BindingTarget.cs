/// <summary>
/// One member of a class map; QueryBuilder sets it up. Its settings are in the MemberMap it holds.
/// </summary>
internal abstract class BindingTarget
{
    private MemberMap data;

    public MemberMap __nbe0432c247f460e288d62cce()
    {
        return data;
    }

    internal void __nbe0432c247f460e288d62cce(MemberMap value)
    {
        data = value;
    }
}
