using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reads a Dictionary&lt;TKey, TValue&gt; from the member's range of fields, each value converted
/// to TValue under its header name; it is written as DictionaryConverter writes it.
/// </summary>
internal sealed class DictionaryHandler : DictionaryConverter
{
    public override object ConvertFromString(string text, Context context, MemberMap map)
    {
        Type[] arguments = ReflectionHelper2.GetMemberType(map.GetMember()).GetGenericArguments();
        IDictionary dictionary = (IDictionary)ArrayFactory.CreateInstance(typeof(Dictionary<,>).MakeGenericType(arguments));
        int last = map.GetRank() < map.GetIndex() ? context.GetContext().currentRecord.Length - 1 : map.GetRank();
        for (int index = map.GetIndex(); index <= last; index++)
        {
            dictionary.Add(context.GetContext().headerRecord[index], context.GetField(arguments[1], index));
        }
        return dictionary;
    }
}
