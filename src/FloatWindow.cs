using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using WeifenLuo.WinFormsUI.Docking;

#pragma warning disable 1591

/// <summary>
/// Hidden base panel. A splitter exists only for the four edge dock states, so Document and Float
/// panes never get one.
/// </summary>
[ToolboxItem(false)]
public class FloatWindow : Panel, ISplitterDragSource, ISplitterHost, DockPane, IDragSource
{
    protected internal FloatWindow(DockPanel dockPanel, DockState dockState)
    {
        m_nestedDockingStatus = new DockContentCollection(this);
        m_dockPanel = dockPanel;
        m_dockState = dockState;
        Visible = false;
        // Layout stays suspended while Dock and the splitter side are set, so the panel lays out
        // once at ResumeLayout.
        SuspendLayout();

        if (GetDockState() == DockState.DockLeft || GetDockState() == DockState.DockRight || GetDockState() == DockState.DockTop || GetDockState() == DockState.DockBottom)
        {
            splitter = GetPane().GetTheme().GetExtender().GetSplitterFactory().CreateSplitter(this);
            Controls.Add(splitter);
        }

        if (GetDockState() == DockState.DockLeft)
        {
            Dock = DockStyle.Left;
            // The splitter sits on the edge that faces the document area, opposite the edge the
            // panel is docked to.
            splitter.Dock = DockStyle.Right;
        }
        else if (GetDockState() == DockState.DockRight)
        {
            Dock = DockStyle.Right;
            splitter.Dock = DockStyle.Left;
        }
        else if (GetDockState() == DockState.DockTop)
        {
            Dock = DockStyle.Top;
            splitter.Dock = DockStyle.Bottom;
        }
        else if (GetDockState() == DockState.DockBottom)
        {
            Dock = DockStyle.Bottom;
            splitter.Dock = DockStyle.Top;
        }
        else if (GetDockState() == DockState.Document)
            Dock = DockStyle.Fill;

        ResumeLayout();
    }

    private CaptionBar2 splitter;

    private DockPanel m_dockPanel;
    public bool IsContainerWindow()
    {
        return true;
    }

    public VisibleNestedPaneCollection GetVisibleContents()
    {
        return this.GetContents().Helper();
    }

    private DockContentCollection m_nestedDockingStatus;
    public DockContentCollection GetContents()
    {
        return this.m_nestedDockingStatus;
    }

    public DockPanel GetPane()
    {
        return this.m_dockPanel;
    }

    private DockState m_dockState;
    public DockState GetDockState()
    {
        return this.m_dockState;
    }

    public bool IsFloat()
    {
        return this.GetDockState() == DockState.Float;
    }

    /// <summary>
    /// Returns the first visible content, or null when none is visible.
    /// </summary>
    internal DockPane GetActiveContent()
    {
        if (GetVisibleContents().Count == 0)
            return null;
        else
            return GetVisibleContents()[0];
    }

    /// <summary>
    /// Document panes give up a 1 pixel border on every side, so 100x50 becomes 98x48 at (1,1).
    /// Edge panes give up the splitter width on their inner side only.
    /// </summary>
    public virtual Rectangle GetClientArea()
    {
        Rectangle rect = this.ClientRectangle;
        if (GetDockState() == DockState.Document)
        {
            rect.X += 1;
            rect.Y += 1;
            rect.Width -= 2;
            rect.Height -= 2;
        }
        else if (GetDockState() == DockState.DockLeft)
            rect.Width -= GetPane().GetTheme().GetMeasures().SplitterSize;
        else if (GetDockState() == DockState.DockRight)
        {
            rect.X += GetPane().GetTheme().GetMeasures().SplitterSize;
            rect.Width -= GetPane().GetTheme().GetMeasures().SplitterSize;
        }
        else if (GetDockState() == DockState.DockTop)
            rect.Height -= GetPane().GetTheme().GetMeasures().SplitterSize;
        else if (GetDockState() == DockState.DockBottom)
        {
            rect.Y += GetPane().GetTheme().GetMeasures().SplitterSize;
            rect.Height -= GetPane().GetTheme().GetMeasures().SplitterSize;
        }

        return rect;
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
        GetVisibleContents().Refresh();

        // Visibility follows the visible content count, so a pane with nothing to show hides
        // itself.
        if (GetVisibleContents().Count == 0)
        {
            if (Visible == true)
                Visible = false;
        }
        else if (Visible == false)
        {
            Visible = true;
            GetVisibleContents().Refresh();
        }

        base.OnLayout(levent);
    }

    void ISplitterDragSource.BeginDrag(Rectangle x)
    {
    }

    void ISplitterDragSource.EndDrag()
    {
    }

    bool ISplitterDragSource.IsVertical()
    {
        return (GetDockState() == DockState.DockLeft || GetDockState() == DockState.DockRight);
    }

    Rectangle ISplitterDragSource.GetDragLimitBounds()
    {
        Rectangle rect = GetPane().GetDockingBounds();
        Point location;
        // With Shift held, the drag range starts at the docking bounds instead of at this panel,
        // so the splitter can cross other panes.
        if ((ModifierKeys & Keys.Shift) != 0)
            location = GetPane().GetDockingBounds().Location;
        else
            location = this.Location;

        if (((ISplitterDragSource)this).IsVertical())
        {
            // Keeps 24 pixels clear at each end of the cross axis.
            rect.X += 24;
            rect.Width -= 48;
            rect.Y = location.Y;
            if ((ModifierKeys & Keys.Shift) == 0)
                rect.Height = this.Height;
        }
        else
        {
            rect.Y += 24;
            rect.Height -= 48;
            rect.X = location.X;
            if ((ModifierKeys & Keys.Shift) == 0)
                rect.Width = this.Width;
        }

        return GetPane().RectangleToScreen(rect);
    }

    void ISplitterDragSource.MoveSplitter(int value)
    {
        // Shift sends this panel to the back of the z-order before resizing.
        if ((ModifierKeys & Keys.Shift) != 0)
            SendToBack();

        Rectangle rectDesktop = GetPane().GetDockingBounds();
        if (GetDockState() == DockState.DockLeft)
        {
            // A zero-size docking area is skipped, so the fraction is never divided by zero.
            if (rectDesktop.Width > 0)
                if (GetPane().GetLeftPortion() > 1)
                    GetPane().SetLeftPortion(Width + value);
                else
                    GetPane().SetLeftPortion(GetPane().GetLeftPortion() + (double)value / (double)rectDesktop.Width);
        }
        else if (GetDockState() == DockState.DockRight)
        {
            // Right and bottom panes grow when the splitter moves toward lower coordinates, so the
            // change is subtracted.
            if (rectDesktop.Width > 0)
                if (GetPane().GetRightPortion() > 1)
                    GetPane().SetRightPortion(Width - value);
                else
                    GetPane().SetRightPortion(GetPane().GetRightPortion() - (double)value / (double)rectDesktop.Width);
        }
        else if (GetDockState() == DockState.DockBottom)
        {
            if (rectDesktop.Height > 0)
                if (GetPane().GetBottomPortion() > 1)
                    GetPane().SetBottomPortion(Height - value);
                else
                    GetPane().SetBottomPortion(GetPane().GetBottomPortion() - (double)value / (double)rectDesktop.Height);
        }
        else if (GetDockState() == DockState.DockTop)
        {
            if (rectDesktop.Height > 0)
                if (GetPane().GetTopPortion() > 1)
                    GetPane().SetTopPortion(Height + value);
                else
                    GetPane().SetTopPortion(GetPane().GetTopPortion() + (double)value / (double)rectDesktop.Height);
        }
    }

    Control IDragSource.GetControl()
    {
        return this;
    }
}
