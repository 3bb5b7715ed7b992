using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A report table filled from a list of items and the fields read from each: items in rows (one
/// column a field), or in columns (one row a field). Fields with headers add a header row (or
/// column). The cells are rebuilt each time the report is processed.
/// </summary>
internal class TableModel : GridLayout
{
    private readonly bool itemsInRows;
    private IEnumerable dataSource;
    private IList<Column2> columns = new List<Column2>();

    public TableModel(bool itemsInRows)
    {
        this.itemsInRows = itemsInRows;
    }

    public void SetDataSource(IEnumerable value)
    {
        dataSource = value;
    }

    public void SetColumns(IList<Column2> value)
    {
        columns = value;
    }

    public override void Reset()
    {
        Columns().Clear();
        Rows().Clear();
        // The report's culture formats the values.
        Node report = Style();
        System.Globalization.CultureInfo culture = report != null ? report.GetCulture() : null;
        List<object> items = dataSource != null ? dataSource.Cast<object>().ToList() : new List<object>();
        bool hasHeader = columns.Any(c => c.GetHeader() != null);
        if (itemsInRows)
        {
            foreach (Column2 field in columns)
            {
                ColumnHeader2 column = new ColumnHeader2();
                column.SetAlignment(field.GetAlignment());
                Columns().Add(column);
            }
            if (hasHeader)
            {
                AddRow(columns.Select(c => c.GetHeader())).IsDirty(true);
            }
            foreach (object item in items)
            {
                AddRow(columns.Select(c => c.GetText(item, culture)));
            }
        }
        else
        {
            if (hasHeader)
            {
                ColumnHeader2 headerColumn = new ColumnHeader2();
                headerColumn.IsHeader(true);
                Columns().Add(headerColumn);
            }
            foreach (object item in items)
            {
                Columns().Add(new ColumnHeader2());
            }
            foreach (Column2 field in columns)
            {
                IEnumerable<string> values = items.Select(item => field.GetText(item, culture));
                AddRow(hasHeader ? new[] { field.GetHeader() }.Concat(values) : values);
            }
        }
        base.Reset();
    }

    private ItemList AddRow(IEnumerable<string> texts)
    {
        ItemList row = new ItemList();
        foreach (string text in texts)
        {
            AxisTitle cell = new AxisTitle();
            cell.SetText(text);
            row.GetItems().Add(cell);
        }
        Rows().Add(row);
        return row;
    }
}
