/*
 * Builds a List<T>, where T is the first generic argument of the member type, from several fields
 * of the current record. It reads either by name with a growing index or over a range of
 * positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Reads a generic list from consecutive fields of a record.
/// </summary>
internal sealed class ListValueConverter : ValueConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap map)
    {
        Type itemType = ReflectionHelper2.GetMemberType(map.GetMember()).GetGenericArguments()[0];
        IList list = (IList)ArrayFactory.CreateInstance(typeof(List<>).MakeGenericType(new Type[] { itemType }), Array.Empty<object>());
        // && binds tighter than ||, so reading by name happens when the member is required, or
        // when a header record exists and the member is not ignored.
        if (map.GetIsRequired() || context.GetConfiguration().HasHeaderRecord() && !map.GetIsIgnored())
        {
            int index = 0;
            object value;
            while (context.TryGetField(itemType, map.GetRegistry().FirstOrDefault(), index, out value))
            {
                list.Add(value);
                index++;
            }
        }
        else
        {
            // A rank below the start index means reading to the last field, so index 2 with 6
            // fields reads fields 2 to 5.
            int lastIndex = map.GetRank() < map.GetIndex() ? context.GetContext().currentRecord.Length - 1 : map.GetRank();
            for (int index = map.GetIndex(); index <= lastIndex; index++)
            {
                object value = context.GetField(itemType, index);
                list.Add(value);
            }
        }
        return list;
    }
}
