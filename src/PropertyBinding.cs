/*
 * Binds a reflected member to the class map that owns it. Renaming the binding pushes the new name
 * as a prefix into the registry of each of the owner's member maps.
 */
using System.Reflection;
internal sealed class PropertyBinding
{
    private string name;
    private MemberInfo member;
    private ClassMapBase owner;
    public PropertyBinding(MemberInfo member, ClassMapBase owner)
    {
        this.SetMember(member);
        this.SetOwner(owner);
    }
    public string GetName()
    {
        return this.name;
    }
    public void SetName(string value)
    {
        this.name = value;
        // The owner's member maps are copied into an array before each registry gets the new
        // prefix.
        BindingTarget[] obj = System.Linq.Enumerable.ToArray(this.GetOwner().MemberMaps());
        for (int i = 0; i < obj.Length; i++)
        {
            BindingTarget target = obj[i];
            target.Data().GetRegistry().SetPrefix(value);
        }
    }
    public MemberInfo GetMember()
    {
        return this.member;
    }
    private void SetMember(MemberInfo value)
    {
        this.member = value;
    }
    public ClassMapBase GetOwner()
    {
        return this.owner;
    }
    private void SetOwner(ClassMapBase value)
    {
        this.owner = value;
    }
}
