/*
 * A StreamWriter that also implements Context3, writing report nodes as plain text. Line items,
 * wrapped paragraphs, nested nodes and tables produce output, while the other Context3 calls write
 * nothing. Tables take two passes: the first measures the widest cell of each column, and the
 * second pads each cell to that width and adds borders.
 */
using System.IO;

sealed class TableWriter : StreamWriter, Context3
{
    int tableNumber;
    int lineWidth;

    public TableWriter(Stream output)
        : base(output)
    {
        // Sixty characters is the default width that VisitWrappedText wraps to.
        SetLineWidth(60);
    }

    public int GetLineWidth() => lineWidth;

    // The report nodes call the writer by the names of Context3.
    void Context3.WriteSection(Section section) => VisitSpacer(section);

    void Context3.WriteLabelPair(LabelPair pair) => VisitSeparator(pair);

    void Context3.WriteLineItem(LabelItem item) => VisitIndentedText(item);

    void Context3.WriteTitledItem(TitledItem item) => VisitBlank(item);

    void Context3.WriteWrappedParagraph(TextInfo text) => VisitWrappedText(text);

    void Context3.WriteScoredItem(ScoredItem item) => VisitScoredItem(item);

    void Context3.WriteNode(Node node, StyleSheet styles) => VisitNode(node, styles);

    public void SetLineWidth(int value) => lineWidth = value;

    public void VisitSpacer(Section sequenceDiagram)
    {
    }

    public void VisitSeparator(LabelPair participant)
    {
    }

    public void VisitIndentedText(LabelItem message)
    {
        // Items with a null value are skipped entirely, with no blank line written.
        if (message.Value() == null)
            return;

        string lifelineUse = string.Empty;
        // The prefix repeats one table string once per Index level, so an item at Index 2 gets it
        // twice before the marker string and the value.
        for (int i = 0; i < message.Index(); i++)
            lifelineUse += StringTable.Lookup(1354070105);

        this.WriteLine(lifelineUse + StringTable.Lookup(1354052743) + message.Value());
    }

    public void VisitBlank(TitledItem idecl)
    {
    }

    public void VisitWrappedText(TextInfo item)
    {
        // Each wrapped chunk is written on its own line, followed by a blank line that ends the
        // paragraph.
        foreach (string chunk in TextWrapper.Wrap(item.GetText(), GetLineWidth()))
            this.WriteLine(chunk);

        this.WriteLine();
    }

    public void VisitScoredItem(ScoredItem comment)
    {
    }

    public void VisitNode(Node translatable, StyleSheet writer)
    {
        // The node is handed this writer and calls back into the Context3 methods for its content.
        translatable.Process(this);
    }

    public void WriteTable(GridLayout ruleIndexes)
    {
        if (ruleIndexes.Title() != null)
        {
            // Only titled tables are numbered, so the count starts at 1 and untitled tables do not
            // advance it.
            tableNumber++;
            this.WriteLine(StringTable.Lookup(1354099114), tableNumber, ruleIndexes.Title());
        }
        this.WriteLine();

        int i, columnCount = ruleIndexes.Columns().Count;

        // Find width
        var maxColumnWidths = new int[columnCount];
        // Null cells count as width 0. Every row must hold at least as many items as there are
        // columns, or the indexing throws.
        for (i = 0; i < columnCount; i++)
        {
            maxColumnWidths[i] = 0;
            foreach (ItemList row in ruleIndexes.Rows())
            {
                string cell = row.GetItems()[i].Text();
                maxColumnWidths[i] = System.Math.Max(maxColumnWidths[i], (cell == null) ? 0 : cell.Length);
            }
        }

        // Write
        foreach (ItemList row in ruleIndexes.Rows())
        {
            for (int j = 0; j < columnCount; j++)
            {
                string cell = row.GetItems()[j].Text();
                // Dirty rows and header columns get the heavier border strings.
                bool useLargeLines = row.IsDirty() || ruleIndexes.Columns()[j].IsHeader();
                this.Write(DecorateCell(j, columnCount,
                                      AlignCell(cell, ruleIndexes.Columns()[j].GetAlignment(), maxColumnWidths[j]), useLargeLines));
            }
            this.WriteLine();
        }
        this.WriteLine();
    }

    static string DecorateCell(int index, int columnCount, string contents,
                            bool useLargeLines)
    {
        // Each cell gets a left border if it is first, a separator after it unless it is last, and
        // a right border if it is last; a one-column table gets both borders on its single cell.
        if (index == 0)
            contents = (useLargeLines ? StringTable.Lookup(1354099023) : StringTable.Lookup(1354099051)) + contents;
        if (index + 1 < columnCount)
            contents += useLargeLines ? StringTable.Lookup(1354099009) : StringTable.Lookup(1354099036);
        if (index == columnCount - 1)
            contents += useLargeLines ? StringTable.Lookup(1354098996) : StringTable.Lookup(1354099030);
        return contents;
    }

    static string AlignCell(string contents, Alignment2 alignment, int width)
    {
        // A null cell becomes a run of spaces of the column width, which keeps the borders
        // aligned.
        if (contents == null)
            return string.Empty.PadLeft(width);

        switch (alignment)
        {
            case Alignment2.Left:
                return contents.PadRight(width);
            case Alignment2.Right:
                return contents.PadLeft(width);
            case Alignment2.Center:
                // Centering pads the right side to the midpoint, then the left side to the full
                // width: "ab" at width 7 becomes "ab  " and then "   ab  ". Text longer than the
                // width is not cut.
                contents = contents.PadRight((contents.Length + width) / 2);
                return contents.PadLeft(width);
        }

        return null;
    }
}
