/// <summary>
/// Renders this arc's label at the given index through a new PolarLabelRenderer built for each
/// call.
/// </summary>
internal sealed class PolarLabelArc : ArcMetrics
{
  public override void Render(RenderContext context, int index)
  {
    PolarLabelRenderer renderer = new PolarLabelRenderer(context, base.GetHost());
    renderer.Render(this, index);
  }
}
