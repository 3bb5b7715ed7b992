/*
 * A strip control that cannot take focus and is kept out of the designer toolbox. Setting Dock
 * sizes it to SplitterSize across the docked edge and picks a matching split cursor. Subclasses
 * supply that size and react to a left-button press through OnDragStarted.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

[ToolboxItem(false)]
public class CaptionBar2 : Control
{
    public CaptionBar2() : base()
    {
        SetStyle(ControlStyles.Selectable, false);
    }

    public override DockStyle Dock
    {
        get
        {
            return base.Dock;
        }

        set
        {
            // Layout is suspended so the size, bounds and cursor changes below apply in one layout
            // pass.
            SuspendLayout();

            base.Dock = value;
            if (Dock == DockStyle.Left | Dock == DockStyle.Right)
            {
                Width = SplitterSize();
            }
            else if (Dock == DockStyle.Top | Dock == DockStyle.Bottom)
            {
                Height = SplitterSize();
            }
            else
            {
                // Fill or None collapses the control to an empty rectangle.
                Bounds = Rectangle.Empty;
            }

            if (Dock == DockStyle.Left | Dock == DockStyle.Right)
            {
                Cursor = Cursors.VSplit;
            }
            else if (Dock == DockStyle.Top | Dock == DockStyle.Bottom)
            {
                Cursor = Cursors.HSplit;
            }
            else
            {
                Cursor = Cursors.Default;
            }

            ResumeLayout();
        }
    }

    protected virtual int SplitterSize()
    {
        // The base strip has zero thickness; subclasses override this to give it a size.
        return 0;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        // Only the left button starts a drag; other buttons get the base handling alone.
        if (e.Button != MouseButtons.Left)
        {
            return;
        }
        OnDragStarted();
    }
    protected virtual void OnDragStarted()
    {
    }

    protected override void WndProc(ref Message m)
    {
        const int WM_MOUSEACTIVATE = 0x21;

        // WM_MOUSEACTIVATE returns without base handling, so a click on the strip skips the
        // default activation processing.
        if (m.Msg == WM_MOUSEACTIVATE)
            return;
        base.WndProc(ref m);
    }
}
