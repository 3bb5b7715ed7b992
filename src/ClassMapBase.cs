using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Says how a record type's members are read from and written to the fields of a CSV record:
/// its own members (kept in field-index order), the members whose values are built from a map of
/// their own, and constructor parameters. MemberMapper&lt;T&gt; is the typed form.
/// </summary>
internal abstract class ClassMapBase
{
    private readonly SortedItemList memberMaps = new SortedItemList();

    private readonly List<ServiceHost> parameterMaps = new List<ServiceHost>();

    private readonly List<MemberBinder> referenceMaps = new List<MemberBinder>();

    public SortedItemList MemberMaps()
    {
        return memberMaps;
    }

    public List<ServiceHost> ParameterMaps()
    {
        return parameterMaps;
    }

    public List<MemberBinder> ReferenceMaps()
    {
        return referenceMaps;
    }

    /// <summary>
    /// Maps a member of classType to the field after the last one mapped. With useExistingMap, a
    /// member mapped before is returned as it is.
    /// </summary>
    public virtual BindingTarget Map(Type classType, MemberInfo member, bool useExistingMap)
    {
        if (useExistingMap)
        {
            BindingTarget existing = memberMaps.FindByMember(member);
            if (existing != null)
            {
                return existing;
            }
        }
        BindingTarget memberMap = (BindingTarget)ArrayFactory.CreateInstance(typeof(QueryBuilder<,>).MakeGenericType(classType, ReflectionHelper2.GetMemberType(member)));
        memberMap.Data(new MemberMap(member));
        memberMap.Data().SetIndex(GetPosition() + 1);
        memberMaps.Add(memberMap);
        return memberMap;
    }

    /// <summary>
    /// Reads member through a class map of its own, of classMapType, made with constructorArgs.
    /// </summary>
    public virtual MemberBinder References(Type classMapType, MemberInfo member, params object[] constructorArgs)
    {
        if (!typeof(ClassMapBase).IsAssignableFrom(classMapType))
        {
            throw new InvalidOperationException("Type '" + classMapType.FullName + "' is not a class map.");
        }
        MemberBinder existing = referenceMaps.FirstOrDefault(reference => reference.GetBinding().GetMember() == member);
        if (existing != null)
        {
            return existing;
        }
        MemberBinder binder = new MemberBinder(member, (ClassMapBase)ArrayFactory.CreateInstance(classMapType, constructorArgs));
        referenceMaps.Add(binder);
        return binder;
    }

    /// <summary>
    /// The highest field index this map and the maps it references use; -1 when it maps nothing.
    /// </summary>
    public virtual int GetPosition()
    {
        if (parameterMaps.Count > 0)
        {
            return parameterMaps.Max(parameterMap => parameterMap.GetItemCount());
        }
        List<int> indexes = new List<int>();
        if (memberMaps.Count > 0)
        {
            indexes.Add(memberMaps.Max(memberMap => memberMap.Data().GetIndex()));
        }
        foreach (MemberBinder referenceMap in referenceMaps)
        {
            indexes.Add(referenceMap.GetMemberId());
        }
        return indexes.DefaultIfEmpty(-1).Max();
    }

    /// <summary>
    /// Maps every public property with a setter and every public field of type, in declaration
    /// order, under the member's own name (ComponentRegistry gives it when the map is registered).
    /// </summary>
    internal void AutoMap(Type type)
    {
        foreach (MemberInfo member in type.GetMembers(BindingFlags.Instance | BindingFlags.Public))
        {
            PropertyInfo property = member as PropertyInfo;
            if (member is FieldInfo || property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
            {
                Map(type, member, true);
            }
        }
    }
}
