/// <summary>
/// A view the chart controller works on: the model that is offered each input event first, the
/// cursor, and the zoom rectangle shown while it is dragged.
/// </summary>
internal interface Renderer2
{
    /// <summary>The model shown; null when there is none.</summary>
    EventRelay Model();

    void SetCursor(CursorKind kind);

    void ShowSelection(Bounds bounds);

    void HideSelection();
}
