/*
 * Shows a tracker for the data point nearest the pointer. Attaching picks a series within 100
 * units of the pointer. Each update looks up a point on that series and stores it as the
 * document's tracker hit, and detaching hides the tracker and clears that hit. The captured flag,
 * on by default, keeps the series found at attach for later updates; without it every update
 * searches again within 20 units.
 */
using System;

internal sealed class HoverControl : ConnectionHandler
{
		private ImageCodecBase hitSource;

		private bool dragging;

		private bool tracking;

		private bool captured;

		public HoverControl(Chart chart) : base(chart)
		{
			SetTracking(true);
			this.SetDragging(false);
			SetCaptured(true);
		}

		public bool GetDragging()
		{
			return dragging;
		}

		public void SetDragging(bool value)
		{
			dragging = value;
		}

		public bool GetTracking()
		{
			return tracking;
		}

		public void SetTracking(bool value)
		{
			tracking = value;
		}

		public bool GetCaptured()
		{
			return captured;
		}

		public void SetCaptured(bool value)
		{
			captured = value;
		}

		public override void OnDetach(ConnectionInfo info)
		{
			base.OnDetach(info);
			info.IsActive(true);
			hitSource = null;
			this.Context().HideTracker();
			if (Context().Document() != null)
			{
				Context().Document().SetTrackerHit(null);
			}
		}

		public override void OnUpdate(ConnectionInfo info)
		{
			base.OnUpdate(info);
			info.IsActive(true);
			// A captured series is kept across updates; otherwise, or when none was found yet, the
			// search runs again with the tighter radius of 20.
			if (hitSource == null || !GetCaptured())
			{
				hitSource = Context().Document() != null ? Context().Document().FindNearestSeries(info.GetPosition(), 20.0) : null;
			}
			
			if (hitSource == null)
			{
				// With capture on and no series found, the tracker is left as it was instead of
				// being hidden.
				if (!GetCaptured())
				{
					Context().HideTracker();
				}
				return;
			}
			Document2 document = Context().Document();
			if (document == null)
			{
				return;
			}
			Bounds bounds = document.GetPlotArea();
			Point2D point = info.GetPosition();
			double x = point.X();
			point = info.GetPosition();
			if (!bounds.Contains(x, point.Y()))
			{
				return;
			}
			HitResult hit = FindHit(hitSource, info.GetPosition(), GetTracking(), this.GetDragging());
			if (hit != null)
			{
				hit.SetModel(Context().Document());
				Context().Document(hit);
				Context().Document().SetTrackerHit(hit);
			}
		}

		public override void OnAttach(ConnectionInfo info)
		{
			base.OnAttach(info);
			Chart chart = base.Context();
			hitSource = ((chart != null) ? chart.Document() : null) != null ? chart.Document().FindNearestSeries(info.GetPosition(), 100.0) : null;
			OnUpdate(info);
		}

		private static HitResult FindHit(ImageCodecBase source, Point2D point, bool tracking, bool dragging)
		{
			if (source == null)
			{
				return null;
			}
			// When tracking or dragging, a candidate from the false-flag search is used only if it
			// is closer than 20 to the pointer; for example, one at distance 25 is dropped.
			// Without dragging, the method then falls through to the true-flag search; while
			// dragging, it returns null.
			if (tracking | dragging)
			{
				HitResult nearest = source.FindCandidate(point, false);
				if (nearest != null)
				{
					if (nearest.GetPosition().DistanceTo(point) < 20.0)
					{
						return nearest;
					}
				}
			}
			if (!dragging)
			{
				return source.FindCandidate(point, true);
			}
			return null;
		}
}
