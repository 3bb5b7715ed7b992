using iSpindel_CalroVan;

/// <summary>
/// The bodies of the chart's commands, one method a command, overloaded on the event each takes.
/// </summary>
static partial class ActionRegistry
{
    sealed partial class Handlers
    {
        /// <summary>Keys: A, Home and the fallback gesture reset the axes.</summary>
        public void HandleResetAxesKey(Chart chart, ChartController controller, ProviderHolder args) => ResetDocument(chart, args);

        /// <summary>Control+Alt+R copies the text report.</summary>
        public void HandleCopyTextReportKey(Chart chart, ChartController controller, ProviderHolder args) => ApplyDocumentString(chart, args);

        /// <summary>Control+Alt+C copies the model as code.</summary>
        public void HandleCopyCodeKey(Chart chart, ChartController controller, ProviderHolder args) => ApplyDocumentText(chart, args);

        /// <summary>The arrow keys pan by a tenth of the plot area in their direction, a hundredth with Control.</summary>
        public void HandlePanLeftKey(Chart chart, ChartController controller, ProviderHolder args) => ResizeDocument(chart, args, -0.1, 0d);

        public void HandlePanRightKey(Chart chart, ChartController controller, ProviderHolder args) => ResizeDocument(chart, args, 0.1, 0d);

        public void HandlePanUpKey(Chart chart, ChartController controller, ProviderHolder args) => ResizeDocument(chart, args, 0d, -0.1);

        public void HandlePanDownKey(Chart chart, ChartController controller, ProviderHolder args) => ResizeDocument(chart, args, 0d, 0.1);

        public void HandlePanLeftFineKey(Chart chart, ChartController controller, ProviderHolder args) => ResizeDocument(chart, args, -0.01, 0d);

        public void HandlePanRightFineKey(Chart chart, ChartController controller, ProviderHolder args) => ResizeDocument(chart, args, 0.01, 0d);

        public void HandlePanUpFineKey(Chart chart, ChartController controller, ProviderHolder args) => ResizeDocument(chart, args, 0d, -0.01);

        public void HandlePanDownFineKey(Chart chart, ChartController controller, ProviderHolder args) => ResizeDocument(chart, args, 0d, 0.01);

        /// <summary>Plus and Page Up zoom in around the centre, minus and Page Down out; a tenth of the step with Control.</summary>
        public void HandleZoomInKey(Chart chart, ChartController controller, ProviderHolder args) => ZoomDocument(chart, args, 1d);

        public void HandleZoomOutKey(Chart chart, ChartController controller, ProviderHolder args) => ZoomDocument(chart, args, -1d);

        public void HandleZoomInFineKey(Chart chart, ChartController controller, ProviderHolder args) => ZoomDocument(chart, args, 0.1);

        public void HandleZoomOutFineKey(Chart chart, ChartController controller, ProviderHolder args) => ZoomDocument(chart, args, -0.1);

        /// <summary>A double click of the zoom-rectangle buttons resets the axes.</summary>
        public void HandleResetAxesMouse(Chart chart, ChartController controller, ConnectionInfo args) => ResetDocument(chart, args);

        /// <summary>The extra mouse buttons zoom in and out one step at the pointer.</summary>
        public void HandleZoomInMouse(Chart chart, ChartController controller, ConnectionInfo args) => ApplyZoom(chart, args, 0.05);

        public void HandleZoomOutMouse(Chart chart, ChartController controller, ConnectionInfo args) => ApplyZoom(chart, args, -0.05);

        /// <summary>Hover trackers, which follow the pointer from series to series.</summary>
        public void HandleLineTrackerHover(Chart chart, ChartController controller, ConnectionInfo args) => controller.AddAfterHandler(chart, Tracker(chart, false, false, false), args);

        public void HandleSnapTrackerHover(Chart chart, ChartController controller, ConnectionInfo args) => controller.AddAfterHandler(chart, Tracker(chart, true, false, false), args);

        public void HandlePointsTrackerHover(Chart chart, ChartController controller, ConnectionInfo args) => controller.AddAfterHandler(chart, Tracker(chart, false, true, false), args);

        /// <summary>Mouse down: pan, zoom rectangle, and the trackers (on the line, snapping to points, points only).</summary>
        public void HandlePanMouseDown(Chart chart, ChartController controller, ItemHolder args) => controller.AddBeforeHandler(chart, new StateTransitionHandler(chart), args);

        public void HandleZoomRectangleMouseDown(Chart chart, ChartController controller, ItemHolder args) => controller.AddBeforeHandler(chart, new SelectionRangeTool(chart), args);

        public void HandleLineTrackerMouseDown(Chart chart, ChartController controller, ItemHolder args) => controller.AddBeforeHandler(chart, Tracker(chart, false, false, true), args);

        public void HandleSnapTrackerMouseDown(Chart chart, ChartController controller, ItemHolder args) => controller.AddBeforeHandler(chart, Tracker(chart, true, false, true), args);

        public void HandlePointsTrackerMouseDown(Chart chart, ChartController controller, ItemHolder args) => controller.AddBeforeHandler(chart, Tracker(chart, false, true, true), args);

        /// <summary>The wheel zooms at the pointer, a tenth as much with Control.</summary>
        public void HandleZoomWheel(Chart chart, ChartController controller, IndexHolder args) => ApplyZoom(chart, args, 1d);

        public void HandleZoomFineWheel(Chart chart, ChartController controller, IndexHolder args) => ApplyZoom(chart, args, 0.1);

        /// <summary>Touch: the trackers (snapping, points only), and pan and pinch zoom.</summary>
        public void HandleSnapTrackerTouch(Chart chart, ChartController controller, ChangeArgs args) => controller.AddCompleteHandler(chart, new TouchTracker(Tracker(chart, true, false, false)), args);

        public void HandlePointsTrackerTouch(Chart chart, ChartController controller, ChangeArgs args) => controller.AddCompleteHandler(chart, new TouchTracker(Tracker(chart, false, true, false)), args);

        public void HandlePanZoomTouch(Chart chart, ChartController controller, ChangeArgs args) => controller.AddCompleteHandler(chart, new ChangeHandler(chart), args);

        private static HoverControl Tracker(Chart chart, bool snap, bool pointsOnly, bool lockToSeries)
        {
            HoverControl tracker = new HoverControl(chart);
            tracker.SetTracking(snap);
            tracker.SetDragging(pointsOnly);
            tracker.SetCaptured(lockToSeries);
            return tracker;
        }
    }

    /// <summary>A tracker driven by touch: each touch event goes to it as a mouse event at the touch point.</summary>
    sealed class TouchTracker : Container<ChangeArgs>
    {
        private readonly HoverControl tracker;

        public TouchTracker(HoverControl tracker) : base(tracker.Owner())
        {
            this.tracker = tracker;
        }

        public override void OnAttach(ChangeArgs e) => Forward(e, tracker.OnAttach);

        public override void OnUpdate(ChangeArgs e) => Forward(e, tracker.OnUpdate);

        public override void OnDetach(ChangeArgs e) => Forward(e, tracker.OnDetach);

        private static void Forward(ChangeArgs e, System.Action<ConnectionInfo> step)
        {
            ConnectionInfo info = new ConnectionInfo();
            info.SetPosition(e.GetPosition());
            info.SetFlags(e.Flags());
            step(info);
            e.IsActive(e.IsActive() | info.IsActive());
        }
    }
}
