/*
 * Attribute for a property or field that stores a column number and a width given to its
 * constructor, with -1 as the width when none is passed.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
internal sealed class ColumnAttribute : Attribute
{
    private int column;
    private int width;

    public ColumnAttribute(int column, int width = -1)
    {
        Column(column);
        Width(width);
    }

    public int Column()
    {
        return column;
    }

    private void Column(int value)
    {
        column = value;
    }

    public int Width()
    {
        return width;
    }

    private void Width(int value)
    {
        width = value;
    }
}
