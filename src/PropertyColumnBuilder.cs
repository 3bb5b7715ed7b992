using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// A report table of the public properties of the given items, one field a property, named by the
/// property; the fields come from the first item's type.
/// </summary>
internal sealed class PropertyColumnBuilder : TableModel
{
    public PropertyColumnBuilder(IEnumerable items, bool itemsInRows) : base(itemsInRows)
    {
        object first = items.Cast<object>().FirstOrDefault(item => item != null);
        List<Column2> fields = new List<Column2>();
        if (first != null)
        {
            foreach (PropertyInfo property in first.GetType().GetProperties())
            {
                if (property.CanRead && property.GetIndexParameters().Length == 0)
                {
                    fields.Add(new Column2(property.Name, property.Name, null, Alignment2.Left));
                }
            }
        }
        SetColumns(fields);
        SetDataSource(items);
    }
}
