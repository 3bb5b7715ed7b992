/// <summary>
/// A report writer: each kind of report node hands itself to the matching method while the
/// report is processed, and WriteNode writes a whole report with its style sheet.
/// </summary>
internal interface Context3
{
    void WriteSection(Section section);

    void WriteLabelPair(LabelPair pair);

    void WriteLineItem(LabelItem item);

    void WriteTitledItem(TitledItem item);

    void WriteWrappedParagraph(TextInfo text);

    void WriteScoredItem(ScoredItem item);

    void WriteNode(Node node, StyleSheet styles);

    void WriteTable(GridLayout table);
}
