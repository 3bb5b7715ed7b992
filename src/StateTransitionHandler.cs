/// <summary>
/// Follows a drag that starts on a child that can pan, moves the children with the pointer and
/// shows the move cursor while tracking.
/// </summary>
internal sealed class StateTransitionHandler : ConnectionHandler
{
   private Point2D lastPoint;

   private bool tracking;

   public StateTransitionHandler(Chart chart) : base(chart)
   {
   }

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

   public override void OnDetach(ConnectionInfo info)
   {
      base.OnDetach(info);
      // When no child was grabbed at start, the event is left alone for other handlers.
      if (!IsTracking())
      {
         return;
      }
      Owner().SetCursor(CursorKind.Default);
      info.IsActive(true);
   }

   public override void OnUpdate(ConnectionInfo info)
   {
      base.OnUpdate(info);
      if (!IsTracking())
      {
         return;
      }
      if (PrimaryChild() != null)
      {
         // Each child gets the previous and current points, so it can move by the difference
         // between them.
         PrimaryChild().Move(GetLastPoint(), info.GetPosition());
      }
      if (SecondaryChild() != null)
      {
         SecondaryChild().Move(GetLastPoint(), info.GetPosition());
      }
      Context().Document(false);
      // Stored after moving the children so the next step measures from this point. Example:
      // points (10,10) then (14,12) give a move of (4,2).
      SetLastPoint(info.GetPosition());
      info.IsActive(true);
   }

   public override void OnAttach(ConnectionInfo info)
   {
      base.OnAttach(info);
      SetLastPoint(info.GetPosition());
      // Tracking starts only when at least one existing child under the pointer can pan.
      SetTracking(PrimaryChild() != null && PrimaryChild().IsPanEnabled() || SecondaryChild() != null && SecondaryChild().IsPanEnabled());
      if (IsTracking())
      {
         Owner().SetCursor(CursorKind.Move);
         info.IsActive(true);
      }
   }
}
