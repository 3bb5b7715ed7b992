/// <summary>
/// One member of a class map; QueryBuilder sets it up. Its settings are in the MemberMap it holds.
/// </summary>
internal abstract class BindingTarget
{
    private MemberMap data;

    public MemberMap Data()
    {
        return data;
    }

    internal void Data(MemberMap value)
    {
        data = value;
    }
}
