/*
 * Keeps one input binding per chart action (key, mouse button, mouse wheel, touch and hover), each
 * stored as a ValueHolder over the payload type that action receives. The static constructor
 * builds every binding as an EventHub wrapping a method of the single Handlers.Instance and stores
 * it through a private setter. C# runs that constructor before any static member is first used, so
 * every public getter sees a built binding. The private helpers near the end are chart operations:
 * resetting, re-applying serialized text, zooming and resizing. Those that take ChartEventArgs
 * mark them active before touching the chart.
 */
using System;
using iSpindel_CalroVan;

static partial class ActionRegistry {
	/// <summary>
	/// The type argument follows the input kind: key bindings use ProviderHolder, the reset-axes
	/// mouse, zoom-in/out mouse and hover bindings use ConnectionInfo, mouse-down bindings use
	/// ItemHolder, wheel zooms use IndexHolder and touch gestures use ChangeArgs. Each field is
	/// written by the static constructor and read by its matching getter.
	/// </summary>
	static ValueHolder<ProviderHolder> resetAxesKeyBinding;
	static ValueHolder<ConnectionInfo> resetAxesMouseBinding;
	static ValueHolder<ProviderHolder> copyTextReportKeyBinding;
	static ValueHolder<ProviderHolder> copyCodeKeyBinding;
	static ValueHolder<ChangeArgs> panZoomTouchBinding;
	static ValueHolder<ItemHolder> panMouseDownBinding;
	static ValueHolder<ItemHolder> zoomRectangleMouseDownBinding;
	static ValueHolder<IndexHolder> zoomWheelBinding;
	static ValueHolder<IndexHolder> zoomFineWheelBinding;
	static ValueHolder<ItemHolder> lineTrackerMouseDownBinding;
	static ValueHolder<ItemHolder> snapTrackerMouseDownBinding;
	static ValueHolder<ChangeArgs> snapTrackerTouchBinding;
	static ValueHolder<ItemHolder> pointsTrackerMouseDownBinding;
	static ValueHolder<ChangeArgs> pointsTrackerTouchBinding;
	static ValueHolder<ConnectionInfo> lineTrackerHoverBinding;
	static ValueHolder<ConnectionInfo> snapTrackerHoverBinding;
	static ValueHolder<ConnectionInfo> pointsTrackerHoverBinding;
	static ValueHolder<ProviderHolder> panLeftKeyBinding;
	static ValueHolder<ProviderHolder> panRightKeyBinding;
	static ValueHolder<ProviderHolder> panUpKeyBinding;
	static ValueHolder<ProviderHolder> panDownKeyBinding;
	static ValueHolder<ProviderHolder> panLeftFineKeyBinding;
	static ValueHolder<ProviderHolder> panRightFineKeyBinding;
	static ValueHolder<ProviderHolder> panUpFineKeyBinding;
	static ValueHolder<ProviderHolder> panDownFineKeyBinding;
	static ValueHolder<ConnectionInfo> zoomInMouseBinding;
	static ValueHolder<ConnectionInfo> zoomOutMouseBinding;
	static ValueHolder<ProviderHolder> zoomInKeyBinding;
	static ValueHolder<ProviderHolder> zoomOutKeyBinding;
	static ValueHolder<ProviderHolder> zoomInFineKeyBinding;
	static ValueHolder<ProviderHolder> zoomOutFineKeyBinding;

	/// <summary>
	/// Each line pairs a setter with an EventHub wrapping the matching Handlers.Instance method, so
	/// EventHub&lt;T&gt; must be usable where ValueHolder&lt;T&gt; is expected. Reading
	/// Handlers.Instance here initializes the nested class first, so every hub targets the same
	/// handler object. Adding an action needs a field, a getter and setter pair and a line here,
	/// with the EventHub type argument matching the handler's payload type.
	/// </summary>
	static ActionRegistry() {
		SetResetAxesKeyBinding(new EventHub<ProviderHolder>(Handlers.Instance.HandleResetAxesKey));
		SetCopyTextReportKeyBinding(new EventHub<ProviderHolder>(Handlers.Instance.HandleCopyTextReportKey));
		SetCopyCodeKeyBinding(new EventHub<ProviderHolder>(Handlers.Instance.HandleCopyCodeKey));
		// The order of these calls does not matter: each writes only its own field, and none reads
		// another binding.
		SetResetAxesMouseBinding(new EventHub<ConnectionInfo>(Handlers.Instance.HandleResetAxesMouse));
		SetPanMouseDownBinding(new EventHub<ItemHolder>(Handlers.Instance.HandlePanMouseDown));
		SetZoomRectangleMouseDownBinding(new EventHub<ItemHolder>(Handlers.Instance.HandleZoomRectangleMouseDown));
		SetLineTrackerMouseDownBinding(new EventHub<ItemHolder>(Handlers.Instance.HandleLineTrackerMouseDown));
		SetSnapTrackerMouseDownBinding(new EventHub<ItemHolder>(Handlers.Instance.HandleSnapTrackerMouseDown));
		SetPointsTrackerMouseDownBinding(new EventHub<ItemHolder>(Handlers.Instance.HandlePointsTrackerMouseDown));
		SetZoomWheelBinding(new EventHub<IndexHolder>(Handlers.Instance.HandleZoomWheel));
		SetZoomFineWheelBinding(new EventHub<IndexHolder>(Handlers.Instance.HandleZoomFineWheel));
		SetZoomInMouseBinding(new EventHub<ConnectionInfo>(Handlers.Instance.HandleZoomInMouse));
		SetZoomOutMouseBinding(new EventHub<ConnectionInfo>(Handlers.Instance.HandleZoomOutMouse));
		SetLineTrackerHoverBinding(new EventHub<ConnectionInfo>(Handlers.Instance.HandleLineTrackerHover));
		SetSnapTrackerHoverBinding(new EventHub<ConnectionInfo>(Handlers.Instance.HandleSnapTrackerHover));
		SetPointsTrackerHoverBinding(new EventHub<ConnectionInfo>(Handlers.Instance.HandlePointsTrackerHover));
		SetSnapTrackerTouchBinding(new EventHub<ChangeArgs>(Handlers.Instance.HandleSnapTrackerTouch));
		SetPointsTrackerTouchBinding(new EventHub<ChangeArgs>(Handlers.Instance.HandlePointsTrackerTouch));
		SetPanZoomTouchBinding(new EventHub<ChangeArgs>(Handlers.Instance.HandlePanZoomTouch));
		SetPanLeftKeyBinding(new EventHub<ProviderHolder>(Handlers.Instance.HandlePanLeftKey));
		SetPanRightKeyBinding(new EventHub<ProviderHolder>(Handlers.Instance.HandlePanRightKey));
		SetPanUpKeyBinding(new EventHub<ProviderHolder>(Handlers.Instance.HandlePanUpKey));
		SetPanDownKeyBinding(new EventHub<ProviderHolder>(Handlers.Instance.HandlePanDownKey));
		SetPanLeftFineKeyBinding(new EventHub<ProviderHolder>(Handlers.Instance.HandlePanLeftFineKey));
		SetPanRightFineKeyBinding(new EventHub<ProviderHolder>(Handlers.Instance.HandlePanRightFineKey));
		SetPanUpFineKeyBinding(new EventHub<ProviderHolder>(Handlers.Instance.HandlePanUpFineKey));
		SetPanDownFineKeyBinding(new EventHub<ProviderHolder>(Handlers.Instance.HandlePanDownFineKey));
		SetZoomInKeyBinding(new EventHub<ProviderHolder>(Handlers.Instance.HandleZoomInKey));
		SetZoomOutKeyBinding(new EventHub<ProviderHolder>(Handlers.Instance.HandleZoomOutKey));
		SetZoomInFineKeyBinding(new EventHub<ProviderHolder>(Handlers.Instance.HandleZoomInFineKey));
		SetZoomOutFineKeyBinding(new EventHub<ProviderHolder>(Handlers.Instance.HandleZoomOutFineKey));
	}

	/// <summary>
	/// Returns whatever the field holds at call time. Because the static constructor has already
	/// run, this is the hub built there unless a setter has since replaced it. Every getter below
	/// works the same way for its own field.
	/// </summary>
	public static ValueHolder<ProviderHolder> GetResetAxesKeyBinding() {
		return resetAxesKeyBinding;
	}

	/// <summary>
	/// Setters are private, so only code inside ActionRegistry can swap a binding. A replacement
	/// reaches callers only on their next getter call; an object they fetched earlier stays
	/// unchanged.
	/// </summary>
	static void SetResetAxesKeyBinding(ValueHolder<ProviderHolder> value) {
		resetAxesKeyBinding = value;
	}

	public static ValueHolder<ConnectionInfo> GetResetAxesMouseBinding() {
		return resetAxesMouseBinding;
	}

	static void SetResetAxesMouseBinding(ValueHolder<ConnectionInfo> value) {
		resetAxesMouseBinding = value;
	}

	public static ValueHolder<ProviderHolder> GetCopyTextReportKeyBinding() {
		return copyTextReportKeyBinding;
	}

	static void SetCopyTextReportKeyBinding(ValueHolder<ProviderHolder> value) {
		copyTextReportKeyBinding = value;
	}

	public static ValueHolder<ProviderHolder> GetCopyCodeKeyBinding() {
		return copyCodeKeyBinding;
	}

	static void SetCopyCodeKeyBinding(ValueHolder<ProviderHolder> value) {
		copyCodeKeyBinding = value;
	}

	public static ValueHolder<ChangeArgs> GetPanZoomTouchBinding() {
		return panZoomTouchBinding;
	}

	static void SetPanZoomTouchBinding(ValueHolder<ChangeArgs> value) {
		panZoomTouchBinding = value;
	}

	public static ValueHolder<ItemHolder> GetPanMouseDownBinding() {
		return panMouseDownBinding;
	}

	static void SetPanMouseDownBinding(ValueHolder<ItemHolder> value) {
		panMouseDownBinding = value;
	}

	public static ValueHolder<ItemHolder> GetZoomRectangleMouseDownBinding() {
		return zoomRectangleMouseDownBinding;
	}

	static void SetZoomRectangleMouseDownBinding(ValueHolder<ItemHolder> value) {
		zoomRectangleMouseDownBinding = value;
	}

	public static ValueHolder<IndexHolder> GetZoomWheelBinding() {
		return zoomWheelBinding;
	}

	static void SetZoomWheelBinding(ValueHolder<IndexHolder> value) {
		zoomWheelBinding = value;
	}

	public static ValueHolder<IndexHolder> GetZoomFineWheelBinding() {
		return zoomFineWheelBinding;
	}

	static void SetZoomFineWheelBinding(ValueHolder<IndexHolder> value) {
		zoomFineWheelBinding = value;
	}

	public static ValueHolder<ItemHolder> GetLineTrackerMouseDownBinding() {
		return lineTrackerMouseDownBinding;
	}

	static void SetLineTrackerMouseDownBinding(ValueHolder<ItemHolder> value) {
		lineTrackerMouseDownBinding = value;
	}

	public static ValueHolder<ItemHolder> GetSnapTrackerMouseDownBinding() {
		return snapTrackerMouseDownBinding;
	}

	static void SetSnapTrackerMouseDownBinding(ValueHolder<ItemHolder> value) {
		snapTrackerMouseDownBinding = value;
	}

	public static ValueHolder<ChangeArgs> GetSnapTrackerTouchBinding() {
		return snapTrackerTouchBinding;
	}

	static void SetSnapTrackerTouchBinding(ValueHolder<ChangeArgs> value) {
		snapTrackerTouchBinding = value;
	}

	public static ValueHolder<ItemHolder> GetPointsTrackerMouseDownBinding() {
		return pointsTrackerMouseDownBinding;
	}

	static void SetPointsTrackerMouseDownBinding(ValueHolder<ItemHolder> value) {
		pointsTrackerMouseDownBinding = value;
	}

	public static ValueHolder<ChangeArgs> GetPointsTrackerTouchBinding() {
		return pointsTrackerTouchBinding;
	}

	static void SetPointsTrackerTouchBinding(ValueHolder<ChangeArgs> value) {
		pointsTrackerTouchBinding = value;
	}

	public static ValueHolder<ConnectionInfo> GetLineTrackerHoverBinding() {
		return lineTrackerHoverBinding;
	}

	static void SetLineTrackerHoverBinding(ValueHolder<ConnectionInfo> value) {
		lineTrackerHoverBinding = value;
	}

	public static ValueHolder<ConnectionInfo> GetSnapTrackerHoverBinding() {
		return snapTrackerHoverBinding;
	}

	static void SetSnapTrackerHoverBinding(ValueHolder<ConnectionInfo> value) {
		snapTrackerHoverBinding = value;
	}

	public static ValueHolder<ConnectionInfo> GetPointsTrackerHoverBinding() {
		return pointsTrackerHoverBinding;
	}

	static void SetPointsTrackerHoverBinding(ValueHolder<ConnectionInfo> value) {
		pointsTrackerHoverBinding = value;
	}

	public static ValueHolder<ProviderHolder> GetPanLeftKeyBinding() {
		return panLeftKeyBinding;
	}

	static void SetPanLeftKeyBinding(ValueHolder<ProviderHolder> value) {
		panLeftKeyBinding = value;
	}

	public static ValueHolder<ProviderHolder> GetPanRightKeyBinding() {
		return panRightKeyBinding;
	}

	static void SetPanRightKeyBinding(ValueHolder<ProviderHolder> value) {
		panRightKeyBinding = value;
	}

	public static ValueHolder<ProviderHolder> GetPanUpKeyBinding() {
		return panUpKeyBinding;
	}

	static void SetPanUpKeyBinding(ValueHolder<ProviderHolder> value) {
		panUpKeyBinding = value;
	}

	public static ValueHolder<ProviderHolder> GetPanDownKeyBinding() {
		return panDownKeyBinding;
	}

	static void SetPanDownKeyBinding(ValueHolder<ProviderHolder> value) {
		panDownKeyBinding = value;
	}

	public static ValueHolder<ProviderHolder> GetPanLeftFineKeyBinding() {
		return panLeftFineKeyBinding;
	}

	static void SetPanLeftFineKeyBinding(ValueHolder<ProviderHolder> value) {
		panLeftFineKeyBinding = value;
	}

	public static ValueHolder<ProviderHolder> GetPanRightFineKeyBinding() {
		return panRightFineKeyBinding;
	}

	static void SetPanRightFineKeyBinding(ValueHolder<ProviderHolder> value) {
		panRightFineKeyBinding = value;
	}

	public static ValueHolder<ProviderHolder> GetPanUpFineKeyBinding() {
		return panUpFineKeyBinding;
	}

	static void SetPanUpFineKeyBinding(ValueHolder<ProviderHolder> value) {
		panUpFineKeyBinding = value;
	}

	public static ValueHolder<ProviderHolder> GetPanDownFineKeyBinding() {
		return panDownFineKeyBinding;
	}

	static void SetPanDownFineKeyBinding(ValueHolder<ProviderHolder> value) {
		panDownFineKeyBinding = value;
	}

	public static ValueHolder<ConnectionInfo> GetZoomInMouseBinding() {
		return zoomInMouseBinding;
	}

	static void SetZoomInMouseBinding(ValueHolder<ConnectionInfo> value) {
		zoomInMouseBinding = value;
	}

	public static ValueHolder<ConnectionInfo> GetZoomOutMouseBinding() {
		return zoomOutMouseBinding;
	}

	static void SetZoomOutMouseBinding(ValueHolder<ConnectionInfo> value) {
		zoomOutMouseBinding = value;
	}

	public static ValueHolder<ProviderHolder> GetZoomInKeyBinding() {
		return zoomInKeyBinding;
	}

	static void SetZoomInKeyBinding(ValueHolder<ProviderHolder> value) {
		zoomInKeyBinding = value;
	}

	public static ValueHolder<ProviderHolder> GetZoomOutKeyBinding() {
		return zoomOutKeyBinding;
	}

	static void SetZoomOutKeyBinding(ValueHolder<ProviderHolder> value) {
		zoomOutKeyBinding = value;
	}

	public static ValueHolder<ProviderHolder> GetZoomInFineKeyBinding() {
		return zoomInFineKeyBinding;
	}

	static void SetZoomInFineKeyBinding(ValueHolder<ProviderHolder> value) {
		zoomInFineKeyBinding = value;
	}

	public static ValueHolder<ProviderHolder> GetZoomOutFineKeyBinding() {
		return zoomOutFineKeyBinding;
	}

	static void SetZoomOutFineKeyBinding(ValueHolder<ProviderHolder> value) {
		zoomOutFineKeyBinding = value;
	}

	/// <summary>
	/// Resets the chart's current document, then calls chart.Document(false). The document is
	/// fetched again rather than cached, and args is marked active before any change, so the flag
	/// stays set even if Reset throws.
	/// </summary>
	static void ResetDocument(Chart chart, ChartEventArgs args) {
		args.IsActive(true);
		chart.Document().Reset();
		chart.Document(false);
	}

	static void ApplyDocumentString(Chart chart, ChartEventArgs args) {
		args.IsActive(true);
		string text = ExportExtensions.ToDocumentString(chart.Document());
		chart.Document(text);
	}

	/// <summary>
	/// Same round trip as ApplyDocumentString, except that the text comes from the document's own
	/// ToText method.
	/// </summary>
	static void ApplyDocumentText(Chart chart, ChartEventArgs args) {
		args.IsActive(true);
		string text = chart.Document().ToText();
		chart.Document(text);
	}

	/// <summary>
	/// Builds a new ZoomEffect on each call, so no effect object carries over between calls. The
	/// scale is used as given and boost follows info.HasFirstFlag(); both are set before OnAttach
	/// receives the same info.
	/// </summary>
	static void ApplyZoom(Chart chart, ConnectionInfo info, double scale) {
		ZoomEffect effect = new ZoomEffect(chart);
		effect.SetScale(scale);
		effect.SetBoosted(info.HasFirstFlag());
		effect.OnAttach(info);
	}

	/// <summary>
	/// Wheel variant: the index is multiplied by 0.001 and then by scale. For example, index 120
	/// with scale 1 gives 0.12, and index -240 with scale 0.5 gives -0.12. Boost and attach follow
	/// the ConnectionInfo overload, using the holder instead.
	/// </summary>
	static void ApplyZoom(Chart chart, IndexHolder holder, double scale) {
		ZoomEffect effect = new ZoomEffect(chart);
		effect.SetScale(holder.GetIndex() * 0.001 * scale);
		effect.SetBoosted(holder.HasFirstFlag());
		effect.OnAttach(holder);
	}

	/// <summary>
	/// Zooms the document by 1 + factor × 0.12: factor 1 gives 1.12, factor -1 gives 0.88 and
	/// factor 0 gives 1.0. After Zoom it calls chart.Document(false), as ResetDocument does.
	/// </summary>
	static void ZoomDocument(Chart chart, ChartEventArgs args, double factor) {
		args.IsActive(true);
		chart.Document().Zoom(1d + factor * 0.12);
		chart.Document(false);
	}

	/// <summary>
	/// Factors scale the current plot area rather than giving absolute sizes: with a 400 × 300 plot
	/// area, factors 0.5 and 2 call Resize(200, 600). Both dimensions are read before Resize runs,
	/// so height also uses the pre-resize plot area.
	/// </summary>
	static void ResizeDocument(Chart chart, ChartEventArgs args, double widthFactor, double heightFactor) {
		args.IsActive(true);
		double width = widthFactor * chart.Document().GetPlotArea().Width();
		double height = heightFactor * chart.Document().GetPlotArea().Height();
		chart.Document().Resize(width, height);
		chart.Document(false);
	}

	[Serializable]
	sealed partial class Handlers {
		/// <summary>
		/// The one handler object that every binding in the static constructor points at. The field
		/// is readonly, so the bindings cannot be moved to a different Handlers object, and any
		/// state it holds is shared by all bound actions.
		/// </summary>
		public static readonly Handlers Instance = new Handlers();
	}
}
