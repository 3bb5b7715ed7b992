using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

internal sealed class ReportWriter : XmlWriterBase, Context3
{
	/// <summary>
	/// The root element is opened here and closed in Finish, so Finish must be called exactly once.
	/// </summary>
	public ReportWriter(Stream stream, RenderContext renderContext = null) : base(stream)
	{
		this.renderContext = renderContext;
		this.WriteRoot();
		this.SetOutputMode(global::OutputMode.Svg);
	}

	// The report nodes call the writer by the names of Context3.
	void Context3.WriteLabelPair(LabelPair pair) => this.WriteComment(pair);

	void Context3.WriteLineItem(LabelItem item) => this.WriteException(item);

	void Context3.WriteTitledItem(TitledItem item) => this.WriteRequest(item);

	void Context3.WriteWrappedParagraph(TextInfo text) => this.WriteText(text);

	void Context3.WriteScoredItem(ScoredItem item) => this.WriteItem(item);

	void Context3.WriteNode(Node node, StyleSheet styles) => this.Begin(node, styles);

	void Context3.WriteTable(GridLayout table) => this.WriteReportBody(table);

	public OutputMode OutputMode()
	{
		return this.outputMode;
	}

	public void SetOutputMode(OutputMode mode)
	{
		this.outputMode = mode;
	}

	public override void Finish()
	{
		// The two end elements close the body opened by WriteHead and the root opened in the
		// constructor.
		base.WriteEndElement();
		base.WriteEndElement();
		base.Finish();
	}

	public void WriteAttributes(string id, string version)
	{
		if (id != null)
		{
			base.WriteAttribute(StringTable.Lookup(1354100177), id);
		}
		if (version != null)
		{
			base.WriteAttribute(StringTable.Lookup(1354085508), version);
		}
	}

	public void WriteSection(Section section)
	{
		this.BeginItem();
		this.WriteRaw(section.GetContent());
		this.EndItem(section.Label());
	}

	public void WriteComment(LabelPair pair)
	{
	}

	public void WriteException(LabelItem item)
	{
		if (item.Value() == null)
		{
			return;
		}
		// The element name is the prefix plus the item index, so each index makes its own element
		// name.
		string prefix = StringTable.Lookup(1354097556);
		int num = item.Index();
		string name = prefix + num.ToString();
		base.WriteStartElement(name);
		base.WriteString(item.ToString());
		base.WriteEndElement();
	}

	public void WriteRequest(TitledItem item)
	{
		string title = item.Title();
		this.BeginItem();
		base.WriteStartElement(StringTable.Lookup(1354100165));
		base.WriteAttribute(StringTable.Lookup(1354100159), title);
		base.WriteAttribute(StringTable.Lookup(1354100145), item.Label());
		base.WriteEndElement();
		this.EndItem(item.Label());
	}

	public void WriteText(TextInfo info)
	{
		base.WriteElement(StringTable.Lookup(1354100139), info.GetText());
	}

	public void WriteItem(ScoredItem item)
	{
		this.BeginItem();
		OutputMode mode = this.OutputMode();
		if (mode == global::OutputMode.Svg)
		{
			// Output is written only in SVG mode; in other modes the item is left empty apart from
			// its caption.
			base.WriteRaw(TextLayout.ToSvg(item.GetTarget(), item.GetOffset(), item.GetWeight(), false, this.renderContext, false));
		}
		this.EndItem(item.Label());
	}

	/// <summary>
	/// The style sheet is stored first, so titles written while the node is processed can use it.
	/// </summary>
	public void Begin(Node node, StyleSheet styleSheet)
	{
		this.styleSheet = styleSheet;
		this.WriteHead(node.GetTitle(), null, ReportWriter.CreateCss(styleSheet));
		node.Process(this);
	}

	public void WriteReport(GridLayout layout)
	{
		foreach (ColumnHeader2 column in layout.Columns())
		{
			base.WriteStartElement(StringTable.Lookup(1354100131));
			base.WriteAttribute(StringTable.Lookup(1354100117), ReportWriter.GetAlignmentString(column.GetAlignment()));
			if (!double.IsNaN(column.GetWidth()))
			{
				base.WriteAttribute(StringTable.Lookup(1354100105), column.GetWidth().ToString(CultureInfo.InvariantCulture) + StringTable.Lookup(1354100093));
			}
			base.WriteEndElement();
		}
		foreach (ItemList row in layout.Rows())
		{
			// A dirty row is wrapped in an extra element, and all of its cells are marked as
			// header cells.
			if (row.IsDirty())
			{
				base.WriteStartElement(StringTable.Lookup(1354100086));
			}
			base.WriteStartElement(StringTable.Lookup(1354100074));
			int num = 0;
			foreach (AxisTitle cell in row.GetItems())
			{
				bool isHeader;
				if (!row.IsDirty())
				{
					// In other rows the column index rises with each cell, so a row with more
					// cells than columns throws.
					isHeader = layout.Columns()[num++].IsHeader();
				}
				else
				{
					isHeader = true;
				}
				base.WriteStartElement(StringTable.Lookup(1354100067));
				if (isHeader)
				{
					base.WriteAttribute(StringTable.Lookup(1354100177), StringTable.Lookup(1354100052));
				}
				base.WriteString(cell.Text());
				base.WriteEndElement();
			}
			base.WriteEndElement();
			if (row.IsDirty())
			{
				base.WriteEndElement();
			}
		}
	}

	public void WriteReportBody(GridLayout layout)
	{
		// Nothing is written when rows or columns are missing.
		if (layout.Rows() == null || layout.Columns() == null)
		{
			return;
		}
		base.WriteStartElement(StringTable.Lookup(1354100041));
		if (layout.Title() != null)
		{
			base.WriteStartElement(StringTable.Lookup(1354100029));
			base.WriteString(layout.FormatLabel(this.styleSheet));
			base.WriteEndElement();
		}
		this.WriteReport(layout);
		base.WriteEndElement();
	}

	private static string CreateCss(StyleSheet styleSheet)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendLine(StringTable.Lookup(1354100019) + ReportWriter.CreateCss(styleSheet.GetTitleStyle()) + StringTable.Lookup(1354100001));
		int i = 0;
		// Heading styles are numbered from 1, e.g. index 0 gives the rule for heading 1.
		while (i < styleSheet.GetHeadingStyles().Length)
		{
			StringBuilder builder = stringBuilder;
			string[] array = new string[5];
			array[0] = StringTable.Lookup(1354097556);
			array[1] = (i + 1).ToString();
			array[2] = StringTable.Lookup(1354099994);
			array[3] = ReportWriter.CreateCss(styleSheet.GetHeadingStyles()[i]);
			array[4] = StringTable.Lookup(1354100001);
			builder.AppendLine(string.Concat(array));
			i++;
		}
		stringBuilder.AppendLine(StringTable.Lookup(1354099987) + ReportWriter.CreateCss(styleSheet.GetCodeStyle()) + StringTable.Lookup(1354100001));
		stringBuilder.AppendLine(StringTable.Lookup(1354099450) + ReportWriter.CreateCss(styleSheet.GetQuoteStyle()) + StringTable.Lookup(1354100001));
		stringBuilder.AppendLine(StringTable.Lookup(1354099433) + ReportWriter.CreateCss(styleSheet.GetMonospaceStyle()) + StringTable.Lookup(1354100001));
		// The quote style is used twice, under two different selectors.
		stringBuilder.AppendLine(StringTable.Lookup(1354099421) + ReportWriter.CreateCss(styleSheet.GetQuoteStyle()) + StringTable.Lookup(1354100001));
		stringBuilder.AppendLine(StringTable.Lookup(1354099400) + ReportWriter.CreateCss(styleSheet.GetEmphasisStyle()) + StringTable.Lookup(1354100001));
		stringBuilder.Append(StringTable.Lookup(1354099380));
		return stringBuilder.ToString();
	}

	private static string GetAlignmentString(Alignment2 alignment)
	{
		// The enum name is lowercased for the attribute value.
		return alignment.ToString().ToLower();
	}

	private static string CreateCss(Style style)
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (style.GetFontName() != null)
		{
			stringBuilder.Append(string.Format(StringTable.Lookup(1354099616), style.GetFontName()));
		}
		stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, StringTable.Lookup(1354099599), style.GetFontSize()));
		if (style.GetBold())
		{
			stringBuilder.Append(string.Format(StringTable.Lookup(1354099574), new object[0]));
		}
		return stringBuilder.ToString();
	}

	private void WriteRoot()
	{
		base.WriteStartElement(StringTable.Lookup(1354099550), StringTable.Lookup(1354099537));
	}

	private void WriteCaption(string id, string text)
	{
		base.WriteStartElement(StringTable.Lookup(1354099500));
		base.WriteAttribute(StringTable.Lookup(1354100177), id);
		base.WriteString(text);
		base.WriteEndElement();
	}

	private void EndItem(string label)
	{
		if (label != null)
		{
			// The caption uses the running item count, so items are numbered in the order they are
			// written.
			this.WriteCaption(StringTable.Lookup(1354099494), string.Format(StringTable.Lookup(1354099479), this.itemCount, label));
		}
		base.WriteEndElement();
	}

	private void WriteHead(string id, string version, string value)
	{
		base.WriteStartElement(StringTable.Lookup(1354099458));
		if (id != null)
		{
			base.WriteElement(StringTable.Lookup(1354085501), id);
		}
		if (version != null)
		{
			base.WriteStartElement(StringTable.Lookup(1354098933));
			base.WriteAttribute(StringTable.Lookup(1354098920), version);
			base.WriteAttribute(StringTable.Lookup(1354098915), StringTable.Lookup(1354098901));
			base.WriteAttribute(StringTable.Lookup(1354072390), StringTable.Lookup(1354098886));
			base.WriteEndElement();
		}
		if (value != null)
		{
			base.WriteStartElement(StringTable.Lookup(1354098869));
			base.WriteAttribute(StringTable.Lookup(1354072390), StringTable.Lookup(1354098886));
			base.WriteRaw(value);
			base.WriteEndElement();
		}
		base.WriteEndElement();
		// Closes the head and opens the body, which stays open until Finish.
		base.WriteStartElement(StringTable.Lookup(1354098857));
	}

	private void BeginItem()
	{
		// The count rises before the element is opened, so numbering starts at 1.
		this.itemCount++;
		base.WriteStartElement(StringTable.Lookup(1354100139));
		this.WriteAttributes(StringTable.Lookup(1354098844), null);
	}

	private readonly RenderContext renderContext;

	private int itemCount;

	private StyleSheet styleSheet;

	private OutputMode outputMode;
}
