/*
 * Builds an array for a mapped member from fields of the current record. If the member is
 * required, or there is a header and the member is not ignored, it reads successive indexed fields
 * under the member's first registry entry until TryGetField fails. Otherwise it reads a contiguous
 * positional range of fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ArrayValueConverter : ValueConverter
{
	public override object ConvertFromString(string propertyName, Context context, MemberMap memberMap)
	{
		Type elementType = ReflectionHelper2.GetMemberType(memberMap.GetMember()).GetElementType();
		Array array;
		if (memberMap.GetIsRequired() || (context.GetConfiguration().HasHeaderRecord() && !memberMap.GetIsIgnored()))
		{
			List<object> list = new List<object>();
			int index = 0;
			while (context.TryGetField(elementType, memberMap.GetRegistry().FirstOrDefault(), index, out object result))
			{
				list.Add(result);
				index++;
			}
			array = (Array)ArrayFactory.CreateInstance(ReflectionHelper2.GetMemberType(memberMap.GetMember()), list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				array.SetValue(list[i], i);
			}
		}
		else
		{
			// A rank below the start index means read to the record's last field: index 2, rank 0
			// and a record length of 6 give fields 2 to 5, a count of 4.
			int lastIndex = ((memberMap.GetRank() < memberMap.GetIndex()) ? (context.GetContext().currentRecord.Length - 1) : memberMap.GetRank());
			int count = lastIndex - memberMap.GetIndex() + 1;
			array = (Array)ArrayFactory.CreateInstance(ReflectionHelper2.GetMemberType(memberMap.GetMember()), count);
			int position = 0;
			for (int field = memberMap.GetIndex(); field <= lastIndex; field++)
			{
				array.SetValue(context.GetField(elementType, field), position);
				position++;
			}
		}
		return array;
	}
}
