/// <summary>
/// A chart model as an exporter or a view sees it: brought up to date, then drawn at a size.
/// </summary>
internal interface Element2
{
    void Update(bool updateData);

    void Render(RenderContext context, double width, double height);

    ArgbColor GetBackground();
}
