// DockContentFactory as the a3-...-05-29.cs file holds it, while that file cannot compile (its chart series and
// signer wait on the chart model and the hash code), so that the docking theme runs. It goes when that
// file comes in.
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;

internal sealed class DockContentFactory : DockPanelExtender.IDockPaneFactory
{
  public ChartPanel CreateDockPane( ActiveDocument document, DockState state, bool show )
  {
    return new TabStripPainter( document, state, show );
  }

  public ChartPanel CreateDockPane( ActiveDocument document, ContentPane pane, bool show )
  {
    return new TabStripPainter( document, pane, show );
  }

  public ChartPanel CreateDockPane( ActiveDocument document, ChartPanel previous, DockAlignment alignment, double proportion, bool show )
  {
    return new TabStripPainter( document, previous, alignment, proportion, show );
  }

  public ChartPanel CreateDockPane( ActiveDocument document, Rectangle floatWindowBounds, bool show )
  {
    return new TabStripPainter( document, floatWindowBounds, show );
  }
}
