/*
 * Links a reflected constructor or method parameter to the class map that owns it. Renaming the
 * binding sets the new name as the prefix on the registry of each member map in that owner.
 */
using System.Reflection;

internal sealed class ParameterBinding2
{
    private string name;

    private ParameterInfo parameter;

    public ParameterBinding2(ParameterInfo parameter, ClassMapBase owner)
    {
        Parameter(parameter);
        Owner(owner);
    }

    public string Name()
    {
        return this.name;
    }

    /// <summary>
    /// The owner must be set before a name is assigned, because the new name is propagated through
    /// Owner().MemberMaps().
    /// </summary>
    public void Name(string value)
    {
        this.name = value;
        foreach (BindingTarget target in this.Owner().MemberMaps()){
            target.Data().GetRegistry().SetPrefix(value);
        }
    }

    public ParameterInfo Parameter()
    {
        return this.parameter;
    }
    
    private void Parameter(ParameterInfo value)
    {
        this.parameter = value;
    }
    
    public ClassMapBase Owner()
    {
        return this.owner;
    }

    private void Owner(ClassMapBase value)
    {
        this.owner = value;
    }

    private ClassMapBase owner;
}
