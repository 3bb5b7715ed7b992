/*
 * Stores handlers for seven events and raises each one through a virtual On method. The Add and
 * Remove methods pick their field by the handler's argument type as well as by name, so the four
 * AddFrameTicked overloads reach four different fields. Every change goes through Subscribe or
 * Unsubscribe, which swap a field atomically so that concurrent callers keep each other's
 * handlers. Hit testing runs from ResolveItem to the overridable ResolveItemCore.
 */
using System;
using System.Threading;
using iSpindel_CalroVan;

internal abstract class EventHostBase : ObservableStoreBase
{
    /// <summary>
    /// Each field is null until a handler is added, and null again once its last handler is
    /// removed. For that reason the On methods invoke it with ?., which reads the field only once.
    /// </summary>
    private EventHandler<ProviderHolder> frameTicked;
    private EventHandler<ItemHolder> stateChanged;
    private EventHandler<ConnectionInfo> itemSelected;
    private EventHandler<ConnectionInfo> itemActivated;
    private EventHandler<ChangeArgs> valueChanged;
    private EventHandler<ChangeArgs> valueActivated;
    private EventHandler<ChangeArgs> valueReset;

    public void AddFrameTicked(EventHandler<ProviderHolder> handler)
    {
        Subscribe(ref frameTicked, handler);
    }

    public void RemoveFrameTicked(EventHandler<ProviderHolder> handler)
    {
        Unsubscribe(ref frameTicked, handler);
    }

    /// <summary>
    /// ItemHolder handlers go into stateChanged and run from OnStateChanged. In the same way, the
    /// ConnectionInfo overload feeds itemSelected and the ChangeArgs overload feeds valueChanged.
    /// </summary>
    public void AddFrameTicked(EventHandler<ItemHolder> handler)
    {
        Subscribe(ref stateChanged, handler);
    }

    public void RemoveFrameTicked(EventHandler<ItemHolder> handler)
    {
        Unsubscribe(ref stateChanged, handler);
    }

    public void AddFrameTicked(EventHandler<ConnectionInfo> handler)
    {
        Subscribe(ref itemSelected, handler);
    }

    public void RemoveFrameTicked(EventHandler<ConnectionInfo> handler)
    {
        Unsubscribe(ref itemSelected, handler);
    }

    public void AddItemActivated(EventHandler<ConnectionInfo> handler)
    {
        Subscribe(ref itemActivated, handler);
    }

    public void RemoveItemActivated(EventHandler<ConnectionInfo> handler)
    {
        Unsubscribe(ref itemActivated, handler);
    }

    public void AddFrameTicked(EventHandler<ChangeArgs> handler)
    {
        Subscribe(ref valueChanged, handler);
    }

    public void RemoveFrameTicked(EventHandler<ChangeArgs> handler)
    {
        Unsubscribe(ref valueChanged, handler);
    }

    /// <summary>
    /// ChangeArgs handlers go into valueActivated and are raised by OnValueActivated, not into
    /// itemActivated.
    /// </summary>
    public void AddItemActivated(EventHandler<ChangeArgs> handler)
    {
        Subscribe(ref valueActivated, handler);
    }

    public void RemoveItemActivated(EventHandler<ChangeArgs> handler)
    {
        Unsubscribe(ref valueActivated, handler);
    }

    public void AddValueReset(EventHandler<ChangeArgs> handler)
    {
        Subscribe(ref valueReset, handler);
    }

    public void RemoveValueReset(EventHandler<ChangeArgs> handler)
    {
        Unsubscribe(ref valueReset, handler);
    }

    public FormatMatch ResolveItem(HitTestArgs args)
    {
        return ResolveItemCore(args);
    }

    protected internal virtual void OnStateChanged(ItemHolder args)
    {
        stateChanged?.Invoke(this, args);
    }

    protected internal virtual void OnItemSelected(ConnectionInfo args)
    {
        itemSelected?.Invoke(this, args);
    }

    protected internal virtual void OnFrameTicked(ProviderHolder args)
    {
        frameTicked?.Invoke(this, args);
    }

    protected internal virtual void OnItemActivated(ConnectionInfo args)
    {
        itemActivated?.Invoke(this, args);
    }

    protected internal virtual void OnValueChanged(ChangeArgs args)
    {
        valueChanged?.Invoke(this, args);
    }

    protected internal virtual void OnValueActivated(ChangeArgs args)
    {
        valueActivated?.Invoke(this, args);
    }

    protected internal virtual void OnValueReset(ChangeArgs args)
    {
        valueReset?.Invoke(this, args);
    }

    /// <summary>
    /// Returns null unless a subclass overrides it.
    /// </summary>
    protected virtual FormatMatch ResolveItemCore(HitTestArgs args)
    {
        return null;
    }

    /// <summary>
    /// Adds a handler without a lock: it combines the handler into a snapshot of the field, then
    /// publishes the result only if the field still holds that snapshot. Adding the same handler
    /// twice makes it run twice per raise.
    /// </summary>
    private static void Subscribe<T>(ref EventHandler<T> field, EventHandler<T> handler)
    {
        EventHandler<T> current = field;
        EventHandler<T> previous;
        do
        {
            previous = current;
            var combined = (EventHandler<T>)Delegate.Combine(previous, handler);
            // CompareExchange returns the field's value from before the swap. If another thread
            // changed the field since the snapshot, nothing is written and the loop retries from
            // that newer value.
            current = Interlocked.CompareExchange(ref field, combined, previous);
        }
        while (!ReferenceEquals(current, previous));
    }

    private static void Unsubscribe<T>(ref EventHandler<T> field, EventHandler<T> handler)
    {
        EventHandler<T> current = field;
        EventHandler<T> previous;
        do
        {
            previous = current;
            // Delegate.Remove drops the last occurrence of handler and leaves the list as it is
            // when handler is absent. It gives null when nothing remains.
            var remaining = (EventHandler<T>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref field, remaining, previous);
        }
        while (!ReferenceEquals(current, previous));
    }
}
