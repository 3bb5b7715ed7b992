/*
 * Holds a grid's title, index, column headers and rows, and on Reset works out each column's
 * actual width. Ratio sets the grid width: a negative value scales a base of 150, any other value
 * is used as is, and NaN lets the width follow the fixed columns. Column widths of zero or more
 * are fixed, NaN columns get 40, and negative widths are star shares of what is left over.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Lays out the columns of a grid.
/// </summary>
internal class GridLayout : SceneNode
{
    private double width;
    private string title;
    private IList<ColumnHeader2> columns;
    private IList<ItemList> rows;
    private int index;
    private double ratio;

    public GridLayout()
    {
        this.Rows(new List<ItemList>());
        this.Columns(new List<ColumnHeader2>());
        // With NaN, unless Ratio is set later, ArrangeColumns derives the width from the fixed
        // columns.
        this.Ratio(double.NaN);
    }

    public double Width()
    {
        return this.width;
    }

    private void Width(double value)
    {
        this.width = value;
    }

    public string Title()
    {
        return this.title;
    }

    public void Title(string value)
    {
        this.title = value;
    }

    public IList<ColumnHeader2> Columns()
    {
        return this.columns;
    }

    private void Columns(IList<ColumnHeader2> value)
    {
        this.columns = value;
    }

    public IList<ItemList> Rows()
    {
        return this.rows;
    }

    private void Rows(IList<ItemList> value)
    {
        this.rows = value;
    }

    public int Index()
    {
        return this.index;
    }

    public void SetIndex(int value)
    {
        this.index = value;
    }

    public double Ratio()
    {
        return this.ratio;
    }

    public void Ratio(double value)
    {
        this.ratio = value;
    }

    public string FormatLabel(StyleSheet style)
    {
        // The style's font family string is used as the format, with the index as item 0 and the
        // title as item 1.
        return string.Format(style.GetFontFamily(), this.Index(), this.Title());
    }

    public override void Reset()
    {
        base.Reset();
        this.ArrangeColumns();
    }

    public override void ProcessSelf(Context3 context)
    {
        context.WriteTable(this);
    }

    private void ArrangeColumns()
    {
        if (this.Ratio() < 0d)
        {
            // For example, a ratio of -2 gives a width of 300.
            this.Width(150d * -this.Ratio());
        }
        else
        {
            this.Width(this.Ratio());
        }

        double totalStars = 0d;
        double fixedWidth = 0d;
        foreach (ColumnHeader2 column in this.Columns())
        {
            // NaN compares false with 0, so such a column is counted only here, as 40 fixed.
            if (double.IsNaN(column.GetWidth()))
            {
                column.SetActualWidth(40d);
                fixedWidth += column.GetActualWidth();
            }

            if (column.GetWidth() < 0d)
            {
                totalStars += -column.GetWidth();
            }

            if (column.GetWidth() >= 0d)
            {
                fixedWidth += column.GetWidth();
                column.SetActualWidth(column.GetWidth());
            }
        }

        if (double.IsNaN(this.Width()))
        {
            // Example: fixed columns of 50 and 40 give max(150, 190) = 190.
            this.Width(Math.Max(150d, fixedWidth + 100d));
        }

        double remaining = this.Width() - fixedWidth;
        foreach (ColumnHeader2 column in this.Columns())
        {
            if (column.GetWidth() < 0d && !totalStars.Equals(0d))
            {
                double stars = -column.GetWidth();
                // Example: width 300 with columns 50, NaN, -1 and -3 gives fixed 90 and remaining
                // 210, so -1 gets 52.5 and -3 gets 157.5.
                column.SetActualWidth(remaining * (stars / totalStars));
            }
        }
    }
}
