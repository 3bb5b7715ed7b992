/// <summary>
/// The view that shows a chart model: it gives its model, and redraws (updating the model's data
/// first when asked) when the model is invalidated. It also shows the tracker and puts text on the
/// clipboard for the chart's commands.
/// </summary>
internal interface Chart : Renderer2
{
    Document2 Document();

    void Document(bool updateData);

    /// <summary>Puts the text on the clipboard.</summary>
    void Document(string text);

    /// <summary>Shows the tracker at the hit.</summary>
    void Document(HitResult hit);

    void HideTracker();
}
