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

	public override void Complete(ChangeArgs args)
	{
		base.Complete(args);
		if (GetActive())
		{
			args.SetHandled(args.GetHandled() | (GetMoveEnabled() || GetScaleEnabled()));
		}
	}

	public override void Commit(ChangeArgs args)
	{
		base.Commit(args);
		if (!GetMoveEnabled() && !GetScaleEnabled())
		{
			return;
		}
		Point2D current = args.GetPosition();
		Point2D previous = current - args.GetDelta();
		if (PrimaryChild() != null)
		{
			PrimaryChild().Move(previous, current);
		}
		if (SecondaryChild() != null)
		{
			SecondaryChild().Move(previous, current);
		}
		DoublePoint point = HitTest(current.X(), current.Y());
		if (PrimaryChild() != null)
		{
			PrimaryChild().ScaleAt(args.GetScale().GetX(), point.GetX());
		}
		if (SecondaryChild() != null)
		{
			SecondaryChild().ScaleAt(args.GetScale().GetY(), point.GetY());
		}
		Context().Refresh(false);
		args.SetHandled(true);
	}

	public override void Begin(ChangeArgs args)
	{
		UpdateChildren(args.GetPosition());
		base.Begin(args);
		if (GetActive())
		{
			SetMoveEnabled(PrimaryChild() != null && PrimaryChild().CanMove() || (SecondaryChild() != null && SecondaryChild().CanMove()));
			SetScaleEnabled(PrimaryChild()?.CanScale() == true || SecondaryChild()?.CanScale() == true);
			args.SetHandled(args.GetHandled() | (GetMoveEnabled() || GetScaleEnabled()));
		}
	}
}
