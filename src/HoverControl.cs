using System;

/// <summary>
/// Follows the pointer over a chart and highlights the nearest data point.
/// </summary>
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

		public override void __n05717babd73104f4ed6fc1a7(ConnectionInfo info)
		{
			base.__n05717babd73104f4ed6fc1a7(info);
			// Each event sets the same flag on the connection info before doing its own work.
			info.hjw(true);
			// Clears any stored hit source and removes the current highlight.
			hitSource = null;
			this.Context().__ncd24d78e74c3aa4a12020f30();
			if (Context().__ncd24d78e74c3aa4a12020f30() != null)
			{
				Context().__ncd24d78e74c3aa4a12020f30().dwe((HitResult)null);
			}
		}

		public override void OnMove(ConnectionInfo info)
		{
			base.OnMove(info);
			info.hjw(true);
			// When captured is set, the hit source found first is kept for later moves. When it is
			// clear, the source is looked up again on every move.
			if (hitSource == null || !GetCaptured())
			{
				// A move looks for the source within 20 units. The entry handler below allows 100.
				hitSource = Context().__ncd24d78e74c3aa4a12020f30() != null ? Context().__ncd24d78e74c3aa4a12020f30().dwe(info.hmm(), 20.0) : null;
			}
			
			if (hitSource == null)
			{
				if (!GetCaptured())
				{
					Context().__ncd24d78e74c3aa4a12020f30();
				}
				return;
			}
			Document2 document = Context().__ncd24d78e74c3aa4a12020f30();
			if (document == null)
			{
				return;
			}
			Bounds bounds = document.pyu();
			Point2D point = info.hmm();
			double x = point.X();
			point = info.hmm();
			// A point outside the document bounds leaves the existing highlight as it is.
			if (!bounds.Contains(x, point.Y()))
			{
				return;
			}
			HitResult hit = FindHit(hitSource, info.hmm(), GetTracking(), this.GetDragging());
			if (hit != null)
			{
				hit.ckq(Context().__ncd24d78e74c3aa4a12020f30());
				Context().__ncd24d78e74c3aa4a12020f30(hit);
				Context().__ncd24d78e74c3aa4a12020f30().dwe(hit);
			}
		}

		public override void __nface147e06dd26e818df0c07(ConnectionInfo info)
		{
			base.__nface147e06dd26e818df0c07(info);
			Chart chart = base.Context();
			// Picks the source with the wider 100-unit radius, then runs the move logic right
			// away.
			hitSource = ((chart != null) ? chart.__ncd24d78e74c3aa4a12020f30() : null) != null ? chart.__ncd24d78e74c3aa4a12020f30().dwe(info.hmm(), 100.0) : null;
			OnMove(info);
		}

		private static HitResult FindHit(ImageCodecBase source, Point2D point, bool tracking, bool dragging)
		{
			if (source == null)
			{
				return null;
			}
			// Uses the non-exclusive OR, so both flags are always evaluated.
			if (tracking | dragging)
			{
				HitResult nearest = source.FindCandidate(point, false);
				if (nearest != null)
				{
					// A nearby candidate counts only if it is strictly closer than 20 units.
					if (nearest.pkg().DistanceTo(point) < 20.0)
					{
						return nearest;
					}
				}
			}
			// While dragging, a missed snap returns null and nothing is highlighted. Otherwise it
			// falls back to the candidate search called with true.
			if (!dragging)
			{
				return source.FindCandidate(point, true);
			}
			return null;
		}
}
