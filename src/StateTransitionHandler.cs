/// <summary>
/// Follows a drag that starts on a child marked by rql, moves the children with the pointer and
/// shows the move cursor while tracking.
/// </summary>
internal sealed class StateTransitionHandler : ConnectionHandler
{
   private Point2D lastPoint;

   private bool tracking;

   private Point2D GetLastPoint()
   {
      return lastPoint;
   }

   private void SetLastPoint(Point2D point)
   {
      lastPoint = point;
   }

   private bool IsTracking()
   {
      return tracking;
   }

   private void SetTracking(bool value)
   {
      tracking = value;
   }

   public override void __n05717babd73104f4ed6fc1a7(ConnectionInfo info)
   {
      base.__n05717babd73104f4ed6fc1a7(info);
      // When no child was grabbed at start, the event is left alone for other handlers.
      if (!IsTracking())
      {
         return;
      }
      msr().__nb460ef8cb285b60514701db8(CursorKind.Default);
      info.IsActive(true);
   }

   public override void OnActionCompleted(ConnectionInfo info)
   {
      base.OnActionCompleted(info);
      if (!IsTracking())
      {
         return;
      }
      if (PrimaryChild() != null)
      {
         // Each child gets the previous and current points, so it can move by the difference
         // between them.
         PrimaryChild().__n46e8f6299da650f0050937aa(GetLastPoint(), info.hmm());
      }
      if (SecondaryChild() != null)
      {
         SecondaryChild().__n46e8f6299da650f0050937aa(GetLastPoint(), info.hmm());
      }
      Context().__ncd24d78e74c3aa4a12020f30(false);
      // Stored after moving the children so the next step measures from this point. Example:
      // points (10,10) then (14,12) give a move of (4,2).
      SetLastPoint(info.hmm());
      info.IsActive(true);
   }

   public override void __nface147e06dd26e818df0c07(ConnectionInfo info)
   {
      base.__nface147e06dd26e818df0c07(info);
      SetLastPoint(info.hmm());
      // Tracking starts only when at least one existing child reports rql at the pointer.
      SetTracking(PrimaryChild() != null && PrimaryChild().rql() || SecondaryChild() != null && SecondaryChild().rql());
      if (IsTracking())
      {
         msr().__nb460ef8cb285b60514701db8(CursorKind.Move);
         info.IsActive(true);
      }
   }
}
