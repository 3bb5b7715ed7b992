using System.IO;

/// <summary>
/// Exports a chart model as SVG through GraphRenderer; text is measured by another render
/// context (SVG itself cannot measure text).
/// </summary>
internal class TextLayout : ExporterBase
{
    private readonly double width = 600d;
    private readonly double height = 400d;
    private RenderContext textMeasurer;

    /// <summary>
    /// Sets the render context that measures the text of the exported models.
    /// </summary>
    protected void Transform(RenderContext measurer)
    {
        textMeasurer = measurer;
    }

    public void Export(Element2 element, Stream stream)
    {
        Export(element, stream, width, height, true, textMeasurer, false);
    }

    /// <summary>
    /// The model is updated and drawn at the given size on the model's background. The last flag
    /// makes multi-line labels be written line by line, bottom-aligned.
    /// </summary>
    public static void Export(Element2 element, Stream stream, double width, double height, bool isDocument, RenderContext textMeasurer, bool lineByLineText)
    {
        using (GraphRenderer renderer = new GraphRenderer(stream, width, height, isDocument, textMeasurer, element.GetBackground(), lineByLineText))
        {
            element.Update(true);
            element.Render(renderer, width, height);
            renderer.Complete();
        }
    }

    public static string ToSvg(Element2 element, double width, double height, bool isDocument, RenderContext textMeasurer, bool lineByLineText)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            Export(element, stream, width, height, isDocument, textMeasurer, lineByLineText);
            stream.Position = 0L;
            return new StreamReader(stream).ReadToEnd();
        }
    }
}
