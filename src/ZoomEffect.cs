using System;

/// <summary>
/// One zoom step at the pointer (the wheel, or the extra mouse buttons): the axes under the pointer
/// zoom by 1 + scale around the value there, three times the step when boosted (Control held),
/// the factor kept between 0.1 and 10. A negative scale zooms out.
/// </summary>
internal sealed class ZoomEffect : ConnectionHandler
{
    private double scale;
    private bool boosted;

    public ZoomEffect(Chart chart) : base(chart)
    {
    }

    public void SetScale(double value)
    {
        scale = value;
    }

    public void SetBoosted(bool value)
    {
        boosted = value;
    }

    public override void OnAttach(ConnectionInfo info)
    {
        base.OnAttach(info);
        bool zoomable = PrimaryChild() != null && PrimaryChild().IsZoomEnabled() || SecondaryChild() != null && SecondaryChild().IsZoomEnabled();
        if (!zoomable)
        {
            return;
        }
        DoublePoint center = HitTest(info.GetPosition().X(), info.GetPosition().Y());
        double factor = Math.Max(0.1, Math.Min(10d, 1d + (boosted ? scale * 3d : scale)));
        if (PrimaryChild() != null)
        {
            PrimaryChild().ScaleAt(factor, center.GetX());
        }
        if (SecondaryChild() != null)
        {
            SecondaryChild().ScaleAt(factor, center.GetY());
        }
        Context().Document(false);
        info.IsActive(true);
    }
}
