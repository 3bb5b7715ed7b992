using System.Collections;
using System.Collections.Generic;

internal class DictionaryConverter : BaseConverter
{
    /// <summary>
    /// Only the values are written, and the keys are dropped. Non-dictionaries go to the base
    /// converter.
    /// </summary>
    public override string ConvertToString(object value, Target target, MemberMap map)
    {
        IDictionary dictionary = value as IDictionary;
        if (dictionary == null)
        {
            return base.ConvertToString(value, target, map);
        }
        foreach (DictionaryEntry entry in dictionary)
        {
            target.WriteField<object>(entry.Value);
        }
        return default;
    }
    public override object ConvertFromString(string text, Context context, MemberMap map)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        // The range runs from GetIndex to GetRank. When GetRank is smaller, it runs to the last
        // field of the record.
        for (int last = map.GetRank() < map.GetIndex() ? context.GetContext().currentRecord.Length - 1 : map.GetRank(), index = map.GetIndex(); index <= last; index++)
        {
            if (context.TryGetField<string>(index, out string field))
            {
                // Fields that cannot be read are skipped. A repeated header name makes Add throw.
                result.Add(context.GetContext().headerRecord[index], field);
            }
        }
        return result;
    }
}
