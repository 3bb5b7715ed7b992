using iSpindel_CalroVan;

/// <summary>
/// The chart controller: it takes a view's input events, lets the model see each first, then runs
/// the command bound to the gesture or hands the event to the gesture handlers it keeps (those
/// started by a mouse down, by hovering and by a touch); and it holds the bindings.
/// </summary>
internal interface ChartController
{
    bool DispatchNotice(Renderer2 renderer, ItemHolder item);

    bool DispatchActionToAll(Renderer2 renderer, ConnectionInfo info);

    bool FireAndRemoveBeforeHandlers(Renderer2 renderer, ConnectionInfo info);

    bool RaiseActionEvent(Renderer2 renderer, ConnectionInfo info);

    bool FireAndRemoveActionHandlers(Renderer2 renderer, ConnectionInfo info);

    bool DispatchBof(Renderer2 renderer, IndexHolder holder);

    bool DispatchBfe(Renderer2 renderer, ProviderHolder holder);

    void AddBeforeHandler(Renderer2 renderer, Container<ConnectionInfo> handler, ItemHolder item);

    void AddAfterHandler(Renderer2 renderer, Container<ConnectionInfo> handler, ConnectionInfo info);

    void AddCompleteHandler(Renderer2 renderer, Container<ChangeArgs> handler, ChangeArgs change);

    void ApplyNotice(RangeKey key, ValueHolder<ItemHolder> result);

    void ApplyBofResult(ComparableKey key, ValueHolder<IndexHolder> result);

    void ApplyCompletionResult(TouchGesture key, ValueHolder<ChangeArgs> result);

    void ApplyBfeResult(ScopeKey key, ValueHolder<ProviderHolder> result);
}
