/*
 * Keeps a table of key-to-handler bindings and three ordered lists of attached handlers, and
 * routes chart events through them. Most dispatch methods take a lock and give the renderer's
 * model the first look at the event. If the model marks the event active, they stop and return
 * true. Otherwise they look up a handler by a key built from the event and invoke it, or pass the
 * event to every handler in a list. Bindings change through SetBinding and the Apply and Remove
 * methods. Handlers join the lists through the Add methods, and the FireAndRemove methods detach
 * them and drop them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using iSpindel_CalroVan;

internal abstract class HandlerRegistryBase : ChartController
{
   /// <summary>
   /// Each entry pairs a key with the handler run for it. SetBinding keeps at most one entry per
   /// equal key, and lookup takes the first match.
   /// </summary>
   private List<GestureBinding> bindings;

   /// <summary>
   /// Filled by AddBeforeHandler. DispatchActionToAll updates these ahead of the after list, and
   /// FireAndRemoveBeforeHandlers detaches them and empties the list.
   /// </summary>
   private IList<Container<ConnectionInfo>> beforeHandlers;

   /// <summary>
   /// Filled by AddAfterHandler. DispatchActionToAll updates these second, and
   /// FireAndRemoveActionHandlers detaches them and empties the list.
   /// </summary>
   private IList<Container<ConnectionInfo>> afterHandlers;

   /// <summary>
   /// Filled by AddCompleteHandler, updated by NotifyCompletionHandlers, and detached and emptied
   /// by FireAndRemoveCompletionHandlers.
   /// </summary>
   private IList<Container<ChangeArgs>> completeHandlers;

   /// <summary>
   /// Used only when the renderer has no model; see GetSyncLock.
   /// </summary>
   private readonly object syncLock = new object();

   /// <summary>
   /// The private setters are called only here, so every collection is non-null and starts empty.
   /// </summary>
   protected HandlerRegistryBase()
   {
      SetBindings(new List<GestureBinding>());
      SetBeforeHandlers(new List<Container<ConnectionInfo>>());
      SetAfterHandlers(new List<Container<ConnectionInfo>>());
      SetCompleteHandlers(new List<Container<ChangeArgs>>());
   }

   /// <summary>
   /// Returns the live list rather than a copy, so a caller that changes it changes what
   /// FindHandler sees.
   /// </summary>
   public List<GestureBinding> GetBindings()
   {
      return bindings;
   }

   private void SetBindings(List<GestureBinding> value)
   {
      bindings = value;
   }

   protected IList<Container<ConnectionInfo>> GetBeforeHandlers()
   {
      return beforeHandlers;
   }

   private void SetBeforeHandlers(IList<Container<ConnectionInfo>> value)
   {
      beforeHandlers = value;
   }

   protected IList<Container<ConnectionInfo>> GetAfterHandlers()
   {
      return afterHandlers;
   }

   private void SetAfterHandlers(IList<Container<ConnectionInfo>> value)
   {
      afterHandlers = value;
   }

   protected IList<Container<ChangeArgs>> GetCompleteHandlers()
   {
      return completeHandlers;
   }

   private void SetCompleteHandlers(IList<Container<ChangeArgs>> value)
   {
      completeHandlers = value;
   }

   /// <summary>
   /// Unlike the other dispatch methods, this one neither takes a lock nor offers the event to the
   /// model first. It returns false when nothing is bound to the key.
   /// </summary>
   public virtual bool DispatchRequest(Renderer2 renderer, EquatableBase key, ChartEventArgs args)
   {
      IHandlerBinding iFace = FindHandler(key);
      return InvokeHandler(iFace, renderer, args);
   }

   public virtual bool DispatchNotice(Renderer2 renderer, ItemHolder item)
   {
      // When there is a model, the lock comes from it, so the model call and the handler run
      // happen together under that lock.
      object @lock = GetSyncLock(renderer);
      bool lockTaken = false;
      // Monitor.Enter sets lockTaken only once the lock is held, so the finally block releases it
      // only if it was really acquired.
      try
      {
         Monitor.Enter(@lock, ref lockTaken);
         // The model sees the item first. If the model marks the item active, the event counts as
         // handled and no bound handler runs.
         if (renderer.Model() != null)
         {
            renderer.Model().RelayProgress(this, item);
            if (item.IsActive())
            {
               return true;
            }
         }
         // The key is built from the item's target, flags and index, so it finds a binding only if
         // an equal RangeKey was registered through ApplyNotice.
         IHandlerBinding iFace = FindHandler(new RangeKey(item.Target, item.Flags(), item.Index));
         return InvokeHandler(iFace, renderer, item);
      }
      finally
      {
         if (lockTaken)
         {
            Monitor.Exit(@lock);
         }
      }
   }

   public virtual bool RaiseActionEvent(Renderer2 renderer, ConnectionInfo info)
   {
      object @lock = GetSyncLock(renderer);
      bool lockTaken = false;
      try
      {
         Monitor.Enter(@lock, ref lockTaken);
         if (renderer.Model() != null)
         {
            renderer.Model().ForwardFailed(this, info);
            if (info.IsActive())
            {
               return true;
            }
         }
         // The key uses only the info's flags, so it finds whatever ApplyActionResult bound to an
         // equal MouseEnterGesture.
         IHandlerBinding iFace = FindHandler(new MouseEnterGesture(info.Flags()));
         return InvokeHandler(iFace, renderer, info);
      }
      finally
      {
         if (lockTaken)
         {
            Monitor.Exit(@lock);
         }
      }
   }

   public virtual bool FireAndRemoveActionHandlers(Renderer2 renderer, ConnectionInfo info)
   {
      object @lock = GetSyncLock(renderer);
      bool lockTaken = false;
      try
      {
         Monitor.Enter(@lock, ref lockTaken);
         if (renderer.Model() != null)
         {
            renderer.Model().ForwardCancelled(this, info);
            if (info.IsActive())
            {
               return true;
            }
         }
         // Loops over a ToArray snapshot, because removing from a List while enumerating it
         // directly throws. Each handler is detached and removed in order, so the list ends empty.
         foreach (Container<ConnectionInfo> item in GetAfterHandlers().ToArray())
         {
            item.OnDetach(info);
            GetAfterHandlers().Remove(item);
         }
         // The result shows whether the model or any handler marked the info active during detach.
         return info.IsActive();
      }
      finally
      {
         if (lockTaken)
         {
            Monitor.Exit(@lock);
         }
      }
   }

   public virtual bool DispatchActionToAll(Renderer2 renderer, ConnectionInfo info)
   {
      object @lock = GetSyncLock(renderer);
      bool lockTaken = false;
      try
      {
         Monitor.Enter(@lock, ref lockTaken);
         if (renderer.Model() != null)
         {
            renderer.Model().AttachSink(this, info);
            if (info.IsActive())
            {
               return true;
            }
         }
         // Every handler in both lists sees the event, even after an earlier one marks it active.
         // The before list always goes first.
         foreach (Container<ConnectionInfo> item in GetBeforeHandlers())
         {
            item.OnUpdate(info);
         }
         foreach (Container<ConnectionInfo> item2 in GetAfterHandlers())
         {
            item2.OnUpdate(info);
         }
         return info.IsActive();
      }
      finally
      {
         if (lockTaken)
         {
            Monitor.Exit(@lock);
         }
      }
   }

   public virtual bool FireAndRemoveBeforeHandlers(Renderer2 renderer, ConnectionInfo info)
   {
      object @lock = GetSyncLock(renderer);
      bool lockTaken = false;
      try
      {
         Monitor.Enter(@lock, ref lockTaken);
         if (renderer.Model() != null)
         {
            renderer.Model().DetachSink(this, info);
            if (info.IsActive())
            {
               return true;
            }
         }
         // Works on a snapshot for the same reason as FireAndRemoveActionHandlers, and leaves the
         // before list empty.
         foreach (Container<ConnectionInfo> item in GetBeforeHandlers().ToArray())
         {
            item.OnDetach(info);
            GetBeforeHandlers().Remove(item);
         }
         return info.IsActive();
      }
      finally
      {
         if (lockTaken)
         {
            Monitor.Exit(@lock);
         }
      }
   }

   public virtual bool DispatchBof(Renderer2 renderer, IndexHolder holder)
   {
      object @lock = GetSyncLock(renderer);
      bool lockTaken = false;
      try
      {
         Monitor.Enter(@lock, ref lockTaken);
         // This path takes the lock but skips the model, going straight to the handler bound to a
         // ComparableKey made from the holder's flags.
         IHandlerBinding iFace = FindHandler(new ComparableKey(holder.Flags()));
         return InvokeHandler(iFace, renderer, holder);
      }
      finally
      {
         if (lockTaken)
         {
            Monitor.Exit(@lock);
         }
      }
   }

   public virtual bool DispatchCompletion(Renderer2 renderer, ChangeArgs change)
   {
      object @lock = GetSyncLock(renderer);
      bool lockTaken = false;
      try
      {
         Monitor.Enter(@lock, ref lockTaken);
         if (renderer.Model() != null)
         {
            renderer.Model().RelayReceived(this, change);
            if (change.IsActive())
            {
               return true;
            }
         }
         // TouchGesture is built with no arguments, so every completion looks up the same key, the
         // one ApplyCompletionResult binds with an equal TouchGesture.
         IHandlerBinding iFace = FindHandler(new TouchGesture());
         return InvokeHandler(iFace, renderer, change);
      }
      finally
      {
         if (lockTaken)
         {
            Monitor.Exit(@lock);
         }
      }
   }

   public virtual bool NotifyCompletionHandlers(Renderer2 renderer, ChangeArgs change)
   {
      object @lock = GetSyncLock(renderer);
      bool lockTaken = false;
      try
      {
         Monitor.Enter(@lock, ref lockTaken);
         if (renderer.Model() != null)
         {
            renderer.Model().DetachErrorSink(this, change);
            if (change.IsActive())
            {
               return true;
            }
         }
         // Walks the live list, since this method removes nothing, and the handlers stay attached
         // for later updates.
         foreach (Container<ChangeArgs> item in GetCompleteHandlers())
         {
            item.OnUpdate(change);
         }
         return change.IsActive();
      }
      finally
      {
         if (lockTaken)
         {
            Monitor.Exit(@lock);
         }
      }
   }

   public virtual bool FireAndRemoveCompletionHandlers(Renderer2 renderer, ChangeArgs change)
   {
      object @lock = GetSyncLock(renderer);
      bool lockTaken = false;
      try
      {
         Monitor.Enter(@lock, ref lockTaken);
         if (renderer.Model() != null)
         {
            renderer.Model().ReleaseErrorSink(this, change);
            if (change.IsActive())
            {
               return true;
            }
         }
         // Works on a snapshot so that removal inside the loop is allowed, and empties the
         // completion list.
         foreach (Container<ChangeArgs> item in GetCompleteHandlers().ToArray())
         {
            item.OnDetach(change);
            GetCompleteHandlers().Remove(item);
         }
         return change.IsActive();
      }
      finally
      {
         if (lockTaken)
         {
            Monitor.Exit(@lock);
         }
      }
   }

   public virtual bool DispatchBfe(Renderer2 renderer, ProviderHolder holder)
   {
      object @lock = GetSyncLock(renderer);
      bool lockTaken = false;
      try
      {
         Monitor.Enter(@lock, ref lockTaken);
         if (renderer.Model() != null)
         {
            renderer.Model().RelayStarted(this, holder);
            if (holder.IsActive())
            {
               return true;
            }
         }
         // The key uses both the holder's provider and its flags.
         IHandlerBinding iFace = FindHandler(new ScopeKey(holder.Provider(), holder.Flags()));
         return InvokeHandler(iFace, renderer, holder);
      }
      finally
      {
         if (lockTaken)
         {
            Monitor.Exit(@lock);
         }
      }
   }

   /// <summary>
   /// Appends without checking for duplicates. A handler added twice appears twice and gets
   /// OnUpdate twice on each DispatchActionToAll. OnAttach runs only after the handler is in the
   /// list.
   /// </summary>
   public virtual void AddBeforeHandler(Renderer2 renderer, Container<ConnectionInfo> handler, ItemHolder item)
   {
      GetBeforeHandlers().Add(handler);
      handler.OnAttach(item);
   }

   public virtual void AddAfterHandler(Renderer2 renderer, Container<ConnectionInfo> handler, ConnectionInfo info)
   {
      GetAfterHandlers().Add(handler);
      handler.OnAttach(info);
   }

   public virtual void AddCompleteHandler(Renderer2 renderer, Container<ChangeArgs> handler, ChangeArgs change)
   {
      GetCompleteHandlers().Add(handler);
      handler.OnAttach(change);
   }

   /// <summary>
   /// This and the other Apply methods go through SetBinding, so a null result removes the binding
   /// for the key instead of adding one.
   /// </summary>
   public virtual void ApplyNotice(RangeKey key, ValueHolder<ItemHolder> result)
   {
      SetBinding(key, result);
   }

   public virtual void ApplyActionResult(MouseEnterGesture key, ValueHolder<ConnectionInfo> result)
   {
      SetBinding(key, result);
   }

   public virtual void ApplyBofResult(ComparableKey key, ValueHolder<IndexHolder> result)
   {
      SetBinding(key, result);
   }

   public virtual void ApplyCompletionResult(TouchGesture key, ValueHolder<ChangeArgs> result)
   {
      SetBinding(key, result);
   }

   public virtual void ApplyBfeResult(ScopeKey key, ValueHolder<ProviderHolder> result)
   {
      SetBinding(key, result);
   }

   public virtual void RemoveBindingsFor(EquatableBase key)
   {
      // Matches are copied to an array before removal so that changing the list does not disturb
      // the running query. Every entry with an equal key goes.
      foreach (GestureBinding item in GetBindings().Where((GestureBinding entry) => Equals(entry.Key(), key)).ToArray())
      {
         GetBindings().Remove(item);
      }
   }

   public virtual void RemoveBindingsByResult(IHandlerBinding result)
   {
      // Compares handlers by reference, so a handler bound under several keys loses all of those
      // bindings.
      foreach (GestureBinding item in GetBindings().Where((GestureBinding entry) => entry.Command() == result).ToArray())
      {
         GetBindings().Remove(item);
      }
   }

   public virtual void ClearBindings()
   {
      GetBindings().Clear();
   }

   protected void SetBinding(EquatableBase key, IHandlerBinding handler)
   {
      // Replaces rather than appends. After SetBinding(k, h1) and SetBinding(k, h2) the list holds
      // the single entry k with h2, and a later SetBinding(k, null) leaves none. Removing only the
      // first equal entry is enough while every entry goes in through this method.
      GestureBinding existing = GetBindings().FirstOrDefault((GestureBinding entry) => Equals(entry.Key(), key));
      if (existing != null)
      {
         GetBindings().Remove(existing);
      }
      if (handler != null)
      {
         GetBindings().Add(new GestureBinding(key, handler));
      }
   }

   protected virtual IHandlerBinding FindHandler(EquatableBase key)
   {
      // Linear search using Equals on the keys. It returns null for an unbound key, and
      // InvokeHandler turns that into false.
      GestureBinding existing = GetBindings().FirstOrDefault((GestureBinding entry) => Equals(entry.Key(), key));
      if (existing == null)
      {
         return null;
      }
      return existing.Command();
   }

   protected virtual bool InvokeHandler(IHandlerBinding handler, Renderer2 renderer, ChartEventArgs args)
   {
      // A missing binding means the event was not handled, and nothing is called.
      if (handler == null)
      {
         return false;
      }
      // The handler gets this registry as its controller. The return value is whatever the active
      // flag on the args is after the handler runs.
      handler.Dispatch(renderer, this, args);
      return args.IsActive();
   }

   protected object GetSyncLock(Renderer2 renderer)
   {
      // Without a model, the registry's own lock keeps its dispatches apart. With a model, the
      // model's lock object is used instead, so dispatch is serialized with other code that locks
      // that object.
      if (renderer.Model() == null)
      {
         return syncLock;
      }
      return renderer.Model().GetSyncLock();
   }
}
