/*
 * Maps a member picked out by a lambda, stepping through any intermediate members first. Each
 * member popped before the last one becomes a reference to an Accessor of its type on the current
 * class map, and the owner of that reference's binding is the map the next member is resolved on;
 * the last member is then mapped there. MapClass instead registers a single member as a reference
 * to a given class map type.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

internal abstract class MemberMapper<T> : ClassMapBase
{
    public virtual QueryBuilder<T, TMember> MapMember<TMember>(Expression<Func<T, TMember>> memberExpression, bool forceOverride)
    {
        Stack<MemberInfo> extractMemberList = ArrayFactory.GetMemberChain<T, TMember>(memberExpression);
        if (extractMemberList.Count == 0)
        {
            throw new InvalidOperationException(StringTable.Lookup(1354046352));
        }
        ClassMapBase currentClassMap = this;
        MemberInfo member;
        if (extractMemberList.Count > 1)
        {
            while (extractMemberList.Count > 1)
            {
                member = extractMemberList.Pop();
                var property = member as PropertyInfo;
                var field = member as FieldInfo;
                Type accessorType;
                if (property != null)
                {
                    accessorType = typeof(Accessor<>).MakeGenericType(property.PropertyType);
                }
                else if (field != null)
                {
                    accessorType = typeof(Accessor<>).MakeGenericType(field.FieldType);
                }
                else
                {
                    // Only properties and fields can be stepped through, since Accessor is built
                    // from the member's type.
                    throw new InvalidOperationException(StringTable.Lookup(1354046298));
                }
                currentClassMap = currentClassMap.References(accessorType, member, Array.Empty<object>()).GetBinding().GetOwner();
            }
        }
        member = extractMemberList.Pop();
        // The cast throws if Map returns something other than a QueryBuilder for T and TMember.
        return (QueryBuilder<T, TMember>)currentClassMap.Map(typeof(T), member, forceOverride);
    }

    public virtual MemberBinder MapClass<TClassMap>(Expression<Func<T, object>> memberExpression, object[] references) where TClassMap : ClassMapBase
    {
        MemberInfo member = ArrayFactory.GetMemberInfo<T, object>(memberExpression);
        return this.References(typeof(TClassMap), member, references);
    }
}
