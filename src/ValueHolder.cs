/// <summary>
/// A command the controller runs for a gesture whose event is a T. It is contravariant, so a
/// command on mouse events can be bound to a mouse-down gesture.
/// </summary>
internal interface ValueHolder<in T> : IHandlerBinding where T : ChartEventArgs
{
    void Dispatch(Renderer2 renderer, ChartController controller, T args);
}
