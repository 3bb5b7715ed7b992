/*
 * Static helpers over DockPanel dock states. They classify a state as auto-hide or as an
 * edge/document state, check a state against an allowed DockAreas mask, and swap a state between
 * its docked and auto-hide forms. They also find the DockPane or ContentPane belonging to a given
 * DockPanel at a point by walking up the parent chain from the control found there.
 */
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

internal static class NavigationHelper
{
    public static bool IsAutoHide(DockState state)
    {
        return state == DockState.DockLeftAutoHide
            || state == DockState.DockRightAutoHide
            || state == DockState.DockTopAutoHide
            || state == DockState.DockBottomAutoHide;
    }

    public static bool CanDockTo(DockState state, DockAreas areas)
    {
        // Each check rejects a state only when its area flag is absent; an auto-hide state follows
        // the flag of its edge, so leaving out DockLeft also rules out DockLeftAutoHide.
        if ((areas & DockAreas.Float) == 0 && state == DockState.Float)
        {
            return false;
        }
        if ((areas & DockAreas.Document) == 0 && state == DockState.Document)
        {
            return false;
        }
        if ((areas & DockAreas.DockLeft) == 0)
        {
            if (state == DockState.DockLeft || state == DockState.DockLeftAutoHide)
            {
                return false;
            }
        }
        if ((areas & DockAreas.DockRight) == 0)
        {
            if (state == DockState.DockRight || state == DockState.DockRightAutoHide)
            {
                return false;
            }
        }
        if ((areas & DockAreas.DockTop) == 0)
        {
            if (state == DockState.DockTop || state == DockState.DockTopAutoHide)
            {
                return false;
            }
        }
        if ((areas & DockAreas.DockBottom) == 0)
        {
            if (state == DockState.DockBottom || state == DockState.DockBottomAutoHide)
            {
                return false;
            }
        }
        // Any state not tested above passes, whatever the mask.
        return true;
    }

    public static bool IsDockEdgeOrDocument(DockState state)
    {
        return state == DockState.DockTop
            || state == DockState.DockBottom
            || state == DockState.DockLeft
            || state == DockState.DockRight
            || state == DockState.Document;
    }

    /// <summary>
    /// Maps each of the four edges to its auto-hide form and back; for example, DockTop gives
    /// DockTopAutoHide, and DockTopAutoHide gives DockTop.
    /// </summary>
    public static DockState ToggleAutoHide(DockState state)
    {
        if (state == DockState.DockLeft)
        {
            return DockState.DockLeftAutoHide;
        }
        if (state == DockState.DockRight)
        {
            return DockState.DockRightAutoHide;
        }
        if (state == DockState.DockTop)
        {
            return DockState.DockTopAutoHide;
        }
        if (state == DockState.DockBottom)
        {
            return DockState.DockBottomAutoHide;
        }
        if (state == DockState.DockLeftAutoHide)
        {
            return DockState.DockLeft;
        }
        if (state == DockState.DockRightAutoHide)
        {
            return DockState.DockRight;
        }
        if (state == DockState.DockTopAutoHide)
        {
            return DockState.DockTop;
        }
        if (state == DockState.DockBottomAutoHide)
        {
            return DockState.DockBottom;
        }
        // Float, Document and any other state come back unchanged.
        return state;
    }

    public static DockPane FindDockPaneAt(Point point, DockPanel dockArea)
    {
        // The search runs only when IsAvailable returns false; otherwise null is returned without
        // looking.
        if (!NativeHelper.IsAvailable())
        {
            // Walks from the control at the point up through Parent until something matches
            // dockArea, returning null once the chain ends.
            for (Control control = NativeHelper.ControlFromPoint(point); control != null; control = control.Parent)
            {
                // At each level an IDockContent is checked before a DockPane.
                IDockContent document = control as IDockContent;
                if (document != null && document.DockHandler.DockPanel == dockArea)
                {
                    // A content control yields the pane its handler reports, not the content
                    // itself.
                    return document.DockHandler.Pane;
                }

                DockPane panel = control as DockPane;
                if (panel != null && panel.DockPanel == dockArea)
                {
                    return panel;
                }
            }
        }
        return null;
    }

    public static ContentPane FindDockContentAt(Point point, DockPanel dockArea)
    {
        if (!NativeHelper.IsAvailable())
        {
            for (Control control = NativeHelper.ControlFromPoint(point); control != null; control = control.Parent)
            {
                ContentPane pane = control as ContentPane;
                // Panes of another DockPanel are passed over, and the walk continues upward.
                if (pane != null && pane.DockPanel == dockArea)
                {
                    return pane;
                }
            }
        }
        return null;
    }
}
