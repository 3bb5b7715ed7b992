using System;
using System.Reflection;

/// <summary>
/// The type a mapped property or field holds.
/// </summary>
internal static class ReflectionHelper2
{
    public static Type GetMemberType(MemberInfo member)
    {
        PropertyInfo property = member as PropertyInfo;
        if (property != null)
        {
            // For an indexer this is the element type.
            return property.PropertyType;
        }
        FieldInfo field = member as FieldInfo;
        if (field != null)
        {
            return field.FieldType;
        }
        // Methods, events and other members throw here.
        throw new InvalidOperationException("Member '" + member.Name + "' is not a property or a field.");
    }
}
