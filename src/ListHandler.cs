using System;
using System.Collections;
using System.Linq;

/// <summary>
/// Reads a List&lt;T&gt; or Collection&lt;T&gt; of the member's own type as ListValueConverter reads
/// a list: by name while the field repeats, else over the member's range of fields.
/// </summary>
internal sealed class ListHandler : ValueConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap map)
    {
        Type memberType = ReflectionHelper2.GetMemberType(map.GetMember());
        Type itemType = memberType.GetGenericArguments()[0];
        IList list = (IList)ArrayFactory.CreateInstance(memberType);
        if (map.GetIsRequired() || context.GetConfiguration().HasHeaderRecord() && !map.GetIsIgnored())
        {
            object value;
            for (int index = 0; context.TryGetField(itemType, map.GetRegistry().FirstOrDefault(), index, out value); index++)
            {
                list.Add(value);
            }
        }
        else
        {
            int last = map.GetRank() < map.GetIndex() ? context.GetContext().currentRecord.Length - 1 : map.GetRank();
            for (int index = map.GetIndex(); index <= last; index++)
            {
                list.Add(context.GetField(itemType, index));
            }
        }
        return list;
    }
}
