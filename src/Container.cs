/// <summary>
/// Base for objects bound to one Renderer2 owner, which is fixed at construction, with empty
/// attach, detach and update hooks for subclasses to override.
/// </summary>
internal abstract class Container<T> where T : ChartEventArgs
{
    private Renderer2 _owner;

    protected Container(Renderer2 owner)
    {
        SetOwner(owner);
    }

    public Renderer2 Owner()
    {
        return _owner;
    }

    private void SetOwner(Renderer2 owner)
    {
        _owner = owner;
    }

    public virtual void OnAttach(T e)
    {
    }

    public virtual void OnDetach(T e)
    {
    }

    public virtual void OnUpdate(T e)
    {
    }
}
