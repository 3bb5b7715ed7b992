/// <summary>
/// The view that shows a chart model: it gives its model, and redraws (updating the model's data
/// first when asked) when the model is invalidated.
/// </summary>
internal interface Chart
{
    Document2 Document();

    void Document(bool updateData);
}
