using System.Collections;
using System.Collections.Generic;

internal class DictionaryConverter : BaseConverter
{
    /// <summary>
    /// Only the values are written, and the keys are dropped. Non-dictionaries go to the base
    /// converter.
    /// </summary>
    public override string FormatValue(object value, Target target, MemberMap map)
    {
        IDictionary dictionary = value as IDictionary;
        if (dictionary == null)
        {
            return base.FormatValue(value, target, map);
        }
        foreach (DictionaryEntry entry in dictionary)
        {
            target.__n0988b77d90ccb72dad16911f<object>(entry.Value);
        }
        return default;
    }
    public override object ReportFailure(string text, Context context, MemberMap map)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        // The range runs from __n55b087b0ea7c31631bdeca93 to GetRank. When GetRank is smaller, it
        // runs to the last index of gwc.
        for (int last = map.GetRank() < map.__n55b087b0ea7c31631bdeca93() ? context.__nfc8c66763ed7d6f21b3b7417().gwc.Length - 1 : map.GetRank(), index = map.__n55b087b0ea7c31631bdeca93(); index <= last; index++)
        {
            if (context.__nb868a916e851f66df1ba400d<string>(index, out string field))
            {
                // Fields that cannot be read are skipped. A repeated gwg name makes Add throw.
                result.Add(context.__nfc8c66763ed7d6f21b3b7417().gwg[index], field);
            }
        }
        return result;
    }
}
