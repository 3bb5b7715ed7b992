using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Builds items from the records of a bound source: each column names a property of the records,
/// whose values (or the column's default where a record has no such property) are handed to the
/// item creator in column order.
/// </summary>
internal sealed class DataBinder<T>
{
    private readonly List<string> columns = new List<string>();
    private readonly List<object> defaults = new List<object>();

    public void AddColumn<TValue>(string property, TValue defaultValue)
    {
        columns.Add(property);
        defaults.Add(defaultValue);
    }

    /// <summary>Adds one item to the target for each record of the source.</summary>
    public void Fill(IList<T> target, IEnumerable source, Func<IList<object>, T> creator)
    {
        foreach (object record in source)
        {
            List<object> values = new List<object>(columns.Count);
            for (int i = 0; i < columns.Count; i++)
            {
                PropertyInfo property = columns[i] != null ? record.GetType().GetProperty(columns[i]) : null;
                values.Add(property != null ? property.GetValue(record, null) : defaults[i]);
            }
            target.Add(creator(values));
        }
    }
}
