/// <summary>
/// How one member of a type is written and read: its name, whether it is required and how its
/// default value is treated.
/// </summary>
internal sealed class MemberDescriptor
{
    private readonly string name;
    private Required memberKind;
    private OutputFormat? format;

    public MemberDescriptor(string name)
    {
        this.name = name;
    }

    public string GetName() => name;

    public Required GetMemberKind() => memberKind;

    public void SetMemberKind(Required value)
    {
        memberKind = value;
    }

    public OutputFormat? GetFormat() => format;

    public void SetFormat(OutputFormat? value)
    {
        format = value;
    }
}
