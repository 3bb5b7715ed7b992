/*
 * Writes a plain-text document to a stream: line items, wrapped paragraphs and bordered tables,
 * while WriteNode hands the writer to the node's Process. Tables take two passes, first finding
 * the widest cell text per column, then padding and bordering every cell; titled tables share one
 * running counter.
 */
using System;
using System.Linq;

internal sealed class DocumentWriter : System.IO.StreamWriter, Context3
{
/// <summary>
/// Counts titled tables only, so untitled tables use up no number: titled, untitled, titled are
/// numbered 1 and 2.
/// </summary>
private int tableCount;
private int wrapWidth;
public DocumentWriter(System.IO.Stream stream) : base(stream)
{
    this.SetWrapWidth(60);
}
public int GetWrapWidth()
{
    return wrapWidth;
}
public void SetWrapWidth(int value)
{
    wrapWidth = value;
}
public void WriteSection(Section section)
{
}
public void WriteLabelPair(LabelPair pair)
{
}
public void WriteLineItem(LabelItem item)
{
    if (item.Value() == null)
    {
        return;
    }
    this.WriteLine(item);
    // For index 1 the value is followed by a line that TextWrapper.Repeat builds from a looked-up
    // string and the value's length.
    if (item.Index() == 1)
    {
        this.WriteLine(TextWrapper.Repeat(StringTable.Lookup(1354099059), item.Value().Length));
    }
    this.WriteLine();
}
public void WriteTitledItem(TitledItem item)
{
}
public void WriteWrappedParagraph(TextInfo text)
{
    foreach (var curItem in TextWrapper.Wrap(text.GetText(), this.GetWrapWidth()))
    {
        this.WriteLine(curItem);
    }
    this.WriteLine();
}
public void WriteScoredItem(ScoredItem item)
{
}
public void WriteNode(Node node, StyleSheet styles)
{
    node.Process(this);
}
public void WriteTable(GridLayout table)
{
    if (table.Title() != null)
    {
        ++tableCount;
        this.WriteLine(StringTable.Lookup(1354099114), tableCount, table.Title());
    }
    this.WriteLine();
    var columnCount = table.Columns().Count;
    var widths = new int[columnCount];
    // Column width is the longest cell text in that column over all rows, null text counting as 0;
    // every row must hold at least as many items as there are columns.
    for (var i = 0; i < columnCount; ++i)
    {
        widths[i] = 0;
        foreach (var row in table.Rows())
        {
            var cell = row.GetItems()[i];
            var cellText = cell.Text();
            var cellLength = cellText != null ? cellText.Length : 0;
            widths[i] = Math.Max(widths[i], cellLength);
        }
    }
    foreach (var row in table.Rows())
    {
        for (var column = 0; column < columnCount; ++column)
        {
            var cell = row.GetItems()[column];
            var cellText = cell.Text();
            this.Write(DocumentWriter.AddCellBorders(column, columnCount, DocumentWriter.AlignCell(cellText, table.Columns()[column].GetAlignment(), widths[column])));
        }
        this.WriteLine();
    }
    this.WriteLine();
}
private static string AddCellBorders(int column, int columnCount, string text)
{
    if (column == 0)
    {
        text = StringTable.Lookup(1354099051) + text;
    }
    // A separator follows every column but the last, and the last gets a closing string; a single
    // column gets only the leading and closing strings.
    if (column + 1 < columnCount)
    {
        text += StringTable.Lookup(1354099036);
    }
    if (column == columnCount - 1)
    {
        text += StringTable.Lookup(1354099030);
    }
    return text;
}
private static string AlignCell(string text, Alignment2 alignment, int width)
{
    // Null text becomes blanks of the full width so the row stays aligned.
    if (text == null)
    {
        return string.Empty.PadLeft(width);
    }
    switch (alignment)
    {
    case Alignment2.Left:
        return text.PadRight(width);
    case Alignment2.Right:
        return text.PadLeft(width);
    case Alignment2.Center:
        // Padding right to half of length plus width, then left to width, puts any odd space on
        // the left: "ab" in width 7 becomes three spaces, "ab", two spaces.
        text = text.PadRight((text.Length + width) / 2);
        return text.PadLeft(width);
    default:
        return null;
    }
}
}
