/// <summary>
/// Root of the chart's element tree: every element knows the model it was added to. A
/// PlotCollection sets the parent when the element is added and clears it when it is removed.
/// </summary>
internal abstract class NotifyBase
{
    private EventRelay parent;

    public EventRelay GetParent()
    {
        return parent;
    }

    public void SetParent(EventRelay value)
    {
        parent = value;
    }
}
