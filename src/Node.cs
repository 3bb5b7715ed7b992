using System.Globalization;

/// <summary>
/// The root of a report: its culture and title, and the entry point that numbers the tables and
/// labelled items and hands the report to a writer.
/// </summary>
internal sealed class Node : SceneNode
{
    private CultureInfo culture;
    private string title;

    public CultureInfo GetCulture()
    {
        return culture;
    }

    public void SetCulture(CultureInfo value)
    {
        culture = value;
    }

    public string GetTitle()
    {
        return title;
    }

    /// <summary>
    /// Every node gets this report as its root, the numbering restarts, and the writer writes the
    /// report with the default style sheet.
    /// </summary>
    public void Save(Context3 context)
    {
        ApplyStyle(this);
        AttachState();
        context.WriteNode(this, new StyleSheet());
    }
}
