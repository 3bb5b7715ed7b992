/*
 * Builds a chart's input table, mapping mouse buttons, keys, wheel and touch gestures to handlers
 * obtained from ActionRegistry. Each mapping is stored on this instance through
 * BindingRegistrar.Register, which takes an optional modifier set and, for some mouse entries, an
 * extra count argument. One handler is attached through SetBinding with a DefaultBindingKey
 * instead. The same handler is often reached by several gestures, and one button can lead to
 * different handlers depending on its modifiers.
 */
using iSpindel_CalroVan;

/// <summary>
/// Every binding is registered in the constructor, so a new instance always starts with the
/// complete table. Some keys are registered both with and without modifier keys, each carrying
/// its own handler.
/// </summary>
internal sealed class ChartRegistry : HandlerRegistryBase, IChartRegistry, ChartController
{
    public ChartRegistry()
    {
        // The zoom-rectangle handler is reachable three ways: middle button alone, Control with
        // the right button, and Control plus Alt with the left button.
        BindingRegistrar.Register(this, ChartMouseButton.Middle, ActionRegistry.GetZoomRectangleMouseDownBinding());
        BindingRegistrar.Register(this, ChartMouseButton.Right, ChartModifierKeys.Control, ActionRegistry.GetZoomRectangleMouseDownBinding());
        BindingRegistrar.Register(this, ChartMouseButton.Left, ChartModifierKeys.ControlAlt, ActionRegistry.GetZoomRectangleMouseDownBinding());
        // These reuse the three button and modifier pairs from the zoom-rectangle entries above
        // and are told apart only by the extra argument 2. They lead to the reset-axes mouse
        // handler instead.
        BindingRegistrar.Register(this, ChartMouseButton.Middle, ChartModifierKeys.None, 2, ActionRegistry.GetResetAxesMouseBinding());
        BindingRegistrar.Register(this, ChartMouseButton.Right, ChartModifierKeys.Control, 2, ActionRegistry.GetResetAxesMouseBinding());
        BindingRegistrar.Register(this, ChartMouseButton.Left, ChartModifierKeys.ControlAlt, 2, ActionRegistry.GetResetAxesMouseBinding());
        // A and Home, with no modifier, both lead to the same reset-axes key handler. C and R need
        // Control plus Alt and copy code or a text report.
        BindingRegistrar.Register(this, ChartKey.A, ActionRegistry.GetResetAxesKeyBinding());
        BindingRegistrar.Register(this, ChartKey.C, ChartModifierKeys.ControlAlt, ActionRegistry.GetCopyCodeKeyBinding());
        BindingRegistrar.Register(this, ChartKey.R, ChartModifierKeys.ControlAlt, ActionRegistry.GetCopyTextReportKeyBinding());
        BindingRegistrar.Register(this, ChartKey.Home, ActionRegistry.GetResetAxesKeyBinding());
        // This entry does not go through BindingRegistrar. It pairs a DefaultBindingKey directly
        // with the reset-axes key handler.
        SetBinding(new DefaultBindingKey(), ActionRegistry.GetResetAxesKeyBinding());
        // The right button alone pans, while Control with the right button was bound to the zoom
        // rectangle above. Alt with the left button is a second way to pan.
        BindingRegistrar.Register(this, ChartMouseButton.Right, ActionRegistry.GetPanMouseDownBinding());
        BindingRegistrar.Register(this, ChartMouseButton.Left, ChartModifierKeys.Alt, ActionRegistry.GetPanMouseDownBinding());
        // Plain arrow keys use the normal pan handlers. The same arrows with Control use the
        // separate fine-pan handlers.
        BindingRegistrar.Register(this, ChartKey.Left, ActionRegistry.GetPanLeftKeyBinding());
        BindingRegistrar.Register(this, ChartKey.Right, ActionRegistry.GetPanRightKeyBinding());
        BindingRegistrar.Register(this, ChartKey.Up, ActionRegistry.GetPanUpKeyBinding());
        BindingRegistrar.Register(this, ChartKey.Down, ActionRegistry.GetPanDownKeyBinding());
        BindingRegistrar.Register(this, ChartKey.Left, ChartModifierKeys.Control, ActionRegistry.GetPanLeftFineKeyBinding());
        BindingRegistrar.Register(this, ChartKey.Right, ChartModifierKeys.Control, ActionRegistry.GetPanRightFineKeyBinding());
        BindingRegistrar.Register(this, ChartKey.Up, ChartModifierKeys.Control, ActionRegistry.GetPanUpFineKeyBinding());
        BindingRegistrar.Register(this, ChartKey.Down, ChartModifierKeys.Control, ActionRegistry.GetPanDownFineKeyBinding());
        // A touch binding takes no button or key, so it is registered with the handler alone.
        BindingRegistrar.Register(this, ActionRegistry.GetPanZoomTouchBinding());
        // The left button's handler depends on its modifiers: none gives the snap tracker, Control
        // the line tracker, Shift the points tracker, Alt panning, and Control plus Alt the zoom
        // rectangle.
        BindingRegistrar.Register(this, ChartMouseButton.Left, ActionRegistry.GetSnapTrackerMouseDownBinding());
        BindingRegistrar.Register(this, ChartMouseButton.Left, ChartModifierKeys.Control, ActionRegistry.GetLineTrackerMouseDownBinding());
        BindingRegistrar.Register(this, ChartMouseButton.Left, ChartModifierKeys.Shift, ActionRegistry.GetPointsTrackerMouseDownBinding());
        BindingRegistrar.Register(this, ActionRegistry.GetSnapTrackerTouchBinding());
        // The two extra mouse buttons split zooming, with XButton1 zooming in and XButton2 zooming
        // out.
        BindingRegistrar.Register(this, ChartMouseButton.XButton1, ActionRegistry.GetZoomInMouseBinding());
        BindingRegistrar.Register(this, ChartMouseButton.XButton2, ActionRegistry.GetZoomOutMouseBinding());
        // The wheel without modifiers uses the normal zoom handler. With Control it uses the
        // fine-zoom handler.
        BindingRegistrar.Register(this, ActionRegistry.GetZoomWheelBinding());
        BindingRegistrar.Register(this, ChartModifierKeys.Control, ActionRegistry.GetZoomFineWheelBinding());
        BindingRegistrar.Register(this, ChartKey.Add, ActionRegistry.GetZoomInKeyBinding());
        BindingRegistrar.Register(this, ChartKey.Subtract, ActionRegistry.GetZoomOutKeyBinding());
        // PageUp and PageDown share their handlers with Add and Subtract, both with no modifier and with
        // ChartModifierKeys.Control.
        BindingRegistrar.Register(this, ChartKey.PageUp, ActionRegistry.GetZoomInKeyBinding());
        BindingRegistrar.Register(this, ChartKey.PageDown, ActionRegistry.GetZoomOutKeyBinding());
        BindingRegistrar.Register(this, ChartKey.Add, ChartModifierKeys.Control, ActionRegistry.GetZoomInFineKeyBinding());
        BindingRegistrar.Register(this, ChartKey.Subtract, ChartModifierKeys.Control, ActionRegistry.GetZoomOutFineKeyBinding());
        BindingRegistrar.Register(this, ChartKey.PageUp, ChartModifierKeys.Control, ActionRegistry.GetZoomInFineKeyBinding());
        BindingRegistrar.Register(this, ChartKey.PageDown, ChartModifierKeys.Control, ActionRegistry.GetZoomOutFineKeyBinding());
    }
}
