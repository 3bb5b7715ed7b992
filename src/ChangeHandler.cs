/// <summary>
/// Moves and scales up to two child elements during a change gesture. OnAttach chooses the children
/// for the gesture position and records whether either one allows panning or zooming. OnUpdate
/// relies on those flags, which start false, so it does nothing until OnAttach has run.
/// </summary>
internal class ChangeHandler : ElementBase<ChangeArgs>
{
	private bool active;

	private bool moveEnabled;

	private bool scaleEnabled;

	public ChangeHandler(Chart chart)
		: base(chart)
	{
		SetActive(true);
	}

	protected bool GetActive()
	{
		bool value = active;
		return value;
	}

	protected void SetActive(bool value)
	{
		active = value;
	}

	private bool GetMoveEnabled()
	{
		bool value = moveEnabled;
		return value;
	}

	private void SetMoveEnabled(bool value)
	{
		moveEnabled = value;
	}

	private bool GetScaleEnabled()
	{
		bool value = scaleEnabled;
		return value;
	}

	private void SetScaleEnabled(bool value)
	{
		scaleEnabled = value;
	}

	public override void OnDetach(ChangeArgs args)
	{
		base.OnDetach(args);
		if (GetActive())
		{
			// Uses OR so that an active state already set on args is never cleared here.
			args.IsActive(args.IsActive() | (GetMoveEnabled() || GetScaleEnabled()));
		}
	}

	public override void OnUpdate(ChangeArgs args)
	{
		base.OnUpdate(args);
		if (!GetMoveEnabled() && !GetScaleEnabled())
		{
			return;
		}
		Point2D current = args.GetPosition();
		// Recovers the previous position: a position of (10,5) with a delta of (2,1) gives (8,4).
		Point2D previous = current - args.GetDelta();
		if (PrimaryChild() != null)
		{
			PrimaryChild().Move(previous, current);
		}
		if (SecondaryChild() != null)
		{
			SecondaryChild().Move(previous, current);
		}
		// The primary child scales on X and the secondary on Y, each about its own coordinate of
		// the hit-tested point.
		DoublePoint point = HitTest(current.X(), current.Y());
		if (PrimaryChild() != null)
		{
			PrimaryChild().ScaleAt(args.GetScale().X(), point.GetX());
		}
		if (SecondaryChild() != null)
		{
			SecondaryChild().ScaleAt(args.GetScale().Y(), point.GetY());
		}
		Context().Document(false);
		args.IsActive(true);
	}

	public override void OnAttach(ChangeArgs args)
	{
		// The children must be chosen before the flags below read them.
		UpdateChildren(args.GetPosition());
		base.OnAttach(args);
		if (GetActive())
		{
			SetMoveEnabled(PrimaryChild() != null && PrimaryChild().IsPanEnabled() || (SecondaryChild() != null && SecondaryChild().IsPanEnabled()));
			SetScaleEnabled(PrimaryChild()?.IsZoomEnabled() == true || SecondaryChild()?.IsZoomEnabled() == true);
			args.IsActive(args.IsActive() | (GetMoveEnabled() || GetScaleEnabled()));
		}
	}
}
