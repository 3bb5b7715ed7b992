/*
 * Builds one PropertyBinding from a member and a non-null class map, and exposes fluent naming and
 * the binding owner's position.
 */
using System;
using System.Reflection;

internal sealed class MemberBinder
{
    private readonly PropertyBinding binding;

    public MemberBinder(MemberInfo member, ClassMapBase classMap)
    {
        if (classMap == null)
        {
            throw new ArgumentNullException("analyzer");
        }
        binding = new PropertyBinding(member, classMap);
    }

    public PropertyBinding GetBinding()
    {
        return binding;
    }

    /// <summary>
    /// A null or empty name becomes the member name plus "+" (member Age gives "Age+"); returning
    /// this lets calls chain.
    /// </summary>
    public MemberBinder WithName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            name = binding.GetMember().Name + "+";
        }
        binding.SetName(name);
        return this;
    }

    internal int GetMemberId()
    {
        return binding.GetOwner().GetPosition();
    }
}
