/*
 * Handles a pointer drag as a rubber-band zoom. OnAttach starts a selection only when either child
 * axis allows zoom. OnUpdate reshapes the rectangle from the drag start to the pointer, and
 * OnDetach turns a large enough rectangle into zoom ranges. _selection and IsSelecting carry state
 * between these handlers, so the calls must come in the order attach, updates, detach.
 */
using System;

/// <summary>
/// Lets the user drag a rectangle on the chart and zooms the axes to it.
/// </summary>
internal sealed class SelectionRangeTool : ConnectionHandler
{
    private Bounds _selection;
    private bool _isSelecting;

    public SelectionRangeTool(Chart chart) : base(chart)
    {
    }

    private bool IsSelecting
    {
        get { return _isSelecting; }
        set { _isSelecting = value; }
    }

    public override void OnDetach(ConnectionInfo info)
    {
        base.OnDetach(info);
        if (!IsSelecting)
        {
            return;
        }
        Renderer2 renderer = Context();
        renderer.SetCursor(CursorKind.Arrow);
        renderer.HideSelection();
        // A selection of 10 units or less in either direction is dropped, so a plain click does
        // not zoom.
        if (_selection.Width() > 10d && _selection.Height() > 10d)
        {
            // The bottom-left and top-right corners go through HitTest to data points. Their X
            // values go to PrimaryChild and their Y values to SecondaryChild.
            DoublePoint from = HitTest(_selection.Left(), _selection.Bottom());
            DoublePoint to = HitTest(_selection.Right(), _selection.Top());
            if (PrimaryChild() != null)
            {
                PrimaryChild().Zoom(from.GetX(), to.GetX());
            }
            if (SecondaryChild() != null)
            {
                SecondaryChild().Zoom(from.GetY(), to.GetY());
            }
            Context().Document(true);
        }
        info.IsActive(true);
    }

    public override void OnUpdate(ConnectionInfo info)
    {
        base.OnUpdate(info);
        if (!IsSelecting)
        {
            return;
        }
        Bounds plotBounds = Context().Document().GetPlotArea();
        Point2D start = Target;
        Point2D current = info.GetPosition();
        // Min and absolute difference handle a drag in any direction, so start (100, 50) with the
        // pointer at (40, 80) gives left 40, width 60, top 50, height 30.
        double left = Math.Min(start.X(), current.X());
        double width = Math.Abs(start.X() - current.X());
        double top = Math.Min(start.Y(), current.Y());
        double height = Math.Abs(start.Y() - current.Y());
        // On an axis that cannot zoom, the rectangle takes the plot area's full extent in that
        // direction.
        if (PrimaryChild() == null || !PrimaryChild().IsZoomEnabled())
        {
            left = plotBounds.Left();
            width = plotBounds.Width();
        }
        if (SecondaryChild() == null || !SecondaryChild().IsZoomEnabled())
        {
            top = plotBounds.Bottom();
            height = plotBounds.Height();
        }
        _selection = new Bounds(left, top, width, height);
        Context().ShowSelection(_selection);
        info.IsActive(true);
    }

    public override void OnAttach(ConnectionInfo info)
    {
        base.OnAttach(info);
        IsSelecting = PrimaryChild() != null && PrimaryChild().IsZoomEnabled()
            || SecondaryChild() != null && SecondaryChild().IsZoomEnabled();
        if (IsSelecting)
        {
            Point2D start = Target;
            _selection = new Bounds(start.X(), start.Y(), 0d, 0d);
            Renderer2 renderer = Context();
            renderer.ShowSelection(_selection);
            renderer.SetCursor(GetSelectionCursor());
            info.IsActive(true);
        }
    }

    /// <summary>
    /// A missing primary child gives a vertical-resize cursor, a missing secondary child a
    /// horizontal one, and a cross when both are present.
    /// </summary>
    private CursorKind GetSelectionCursor()
    {
        if (PrimaryChild() == null)
        {
            return CursorKind.SizeNS;
        }
        if (SecondaryChild() == null)
        {
            return CursorKind.SizeWE;
        }
        return CursorKind.Cross;
    }
}
