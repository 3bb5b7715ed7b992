/// <summary>
/// Default window factory: each call wraps the given panel in a new frame.
/// </summary>
internal sealed class WindowFactory : DockingComponents.IWindowFactory
{
  public WindowFrame CreateWindow(ChartPanel panel)
  {
    return new WindowFrameImpl(panel);
  }
}
