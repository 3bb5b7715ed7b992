/// <summary>
/// A command the controller runs for a gesture, taking the event as its base type.
/// </summary>
internal interface IHandlerBinding
{
    void Dispatch(Renderer2 renderer, ChartController controller, ChartEventArgs args);
}
