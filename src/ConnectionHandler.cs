/// <summary>
/// Abstract element bound to a ConnectionInfo. Attaching updates its children from the info's
/// position before the base attach, then stores that position as Target.
/// </summary>
internal abstract class ConnectionHandler : ElementBase<ConnectionInfo>
{
    private Point2D target;

    public Point2D Target
    {
        get { return target; }
        protected set { target = value; }
    }

    protected ConnectionHandler(Chart chart) : base(chart)
    {
    }

    public override void OnAttach(ConnectionInfo info)
    {
        UpdateChildren(info.GetPosition());
        base.OnAttach(info);
        Target = info.GetPosition();
    }
}
