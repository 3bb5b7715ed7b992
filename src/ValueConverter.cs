/*
 * Converts a member that holds several values to and from a list of strings. When writing, each
 * item of an enumerable becomes its own field. When reading, fields are gathered either by header
 * name or by a column range.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal class ValueConverter : BaseConverter {
    public override string ConvertToString(object value, Target target, MemberMap member) {
        // Each item becomes one field, and a null item becomes an empty string. A string is itself
        // enumerable, so it is written with one character per field. Values that are not
        // enumerable go to the base conversion.
        if (value is IEnumerable enumerable) {
            foreach (var item in enumerable) target.WriteField(item?.ToString() ?? string.Empty);
            return null;
        }

        return base.ConvertToString(value, target, member);
    }

    public override object ConvertFromString(string text, Context context, MemberMap member) {
        var list = new List<string>();
        // && binds tighter than ||, so this reads by name when the member is required, or when
        // there is a header and the member is not ignored. It collects every field that shares the
        // member's first registered name, in order, until a lookup fails.
        if (member.GetIsRequired() || context.GetConfiguration().HasHeaderRecord() && !member.GetIsIgnored()) {
            var nameIndex = 0;
            while (true) {
                if (!context.TryGetField<string>(member.GetRegistry().FirstOrDefault(), nameIndex, out var field))
                    break;

                list.Add(field);
                nameIndex++;
            }
        }
        else {
            // A rank below the index means the range is open, so reading runs to the last field of
            // the current record. Otherwise it runs from index to rank, inclusive. For example,
            // index 2 with rank 4 reads fields 2 to 4, and index 2 with rank 0 on a 6-field record
            // reads fields 2 to 5. Fields that cannot be read are skipped.
            var indexEnd = member.GetRank() < member.GetIndex()
                ? context.GetContext().currentRecord.Length - 1
                : member.GetRank();
            for (var i = member.GetIndex(); i <= indexEnd; i++) {
                if (context.TryGetField<string>(i, out var field))
                    list.Add(field);
            }
        }

        return list;
    }
}
