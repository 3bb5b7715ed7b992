using System.Collections.Generic;

/// <summary>
/// A table of contents: one row for each heading found under the given node, with its level and
/// text, collected each time the report is processed.
/// </summary>
internal sealed class NodeGroup : GridLayout
{
    private readonly SceneNode source;

    public NodeGroup(SceneNode source)
    {
        this.source = source;
    }

    public override void Reset()
    {
        Columns().Clear();
        Rows().Clear();
        Columns().Add(new ColumnHeader2());
        Columns().Add(new ColumnHeader2());
        AddHeadings(source);
        base.Reset();
    }

    private void AddHeadings(SceneNode node)
    {
        LabelItem heading = node as LabelItem;
        if (heading != null)
        {
            ItemList row = new ItemList();
            AxisTitle level = new AxisTitle();
            level.SetText(heading.Index().ToString());
            AxisTitle text = new AxisTitle();
            text.SetText(heading.Value());
            row.GetItems().Add(level);
            row.GetItems().Add(text);
            Rows().Add(row);
        }
        foreach (SceneNode child in node.Children())
        {
            AddHeadings(child);
        }
    }
}
