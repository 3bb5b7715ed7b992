/*
 * Routes incoming events first to the sinks that GetSinks supplies and then, for any event that no
 * sink marks active, to the relay's own handler lists. The ItemHolder and ChangeArgs chains
 * hit-test the sinks from the top down, remember the first sink that marks the event active, and
 * forward the follow-up calls to that sink until the chain's closing call clears it.
 * ProviderHolder events visit every sink in list order instead. Handler lists are swapped
 * lock-free with compare-and-swap, so subscribing and unsubscribing from several threads loses no
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using iSpindel_CalroVan;

abstract partial class EventRelay
{
    /// <summary>
    /// Set to yellow by the constructor, which is the same color DefaultOrigin holds.
    /// </summary>
    ArgbColor origin;
    /// <summary>
    /// The sink that marked the last RelayProgress event active. AttachSink forwards to it, and
    /// DetachSink forwards and then clears it.
    /// </summary>
    EventHostBase activeSink;
    /// <summary>
    /// Plays the same part for the ChangeArgs chain: RelayReceived sets it, DetachErrorSink
    /// forwards to it, and ReleaseErrorSink forwards and clears it.
    /// </summary>
    EventHostBase activeErrorSink;

    EventHandler<ProviderHolder> startedHandlers;
    EventHandler<ItemHolder> progressHandlers;
    EventHandler<ConnectionInfo> completedHandlers;
    EventHandler<ConnectionInfo> cancelledHandlers;
    EventHandler<ConnectionInfo> failedHandlers;
    EventHandler<ConnectionInfo> closedHandlers;
    EventHandler<ChangeArgs> receivedHandlers;
    EventHandler<ChangeArgs> sentHandlers;
    EventHandler<ChangeArgs> erroredHandlers;

    /// <summary>
    /// The order matters: the hit tests walk this sequence in reverse, so the last sink counts as
    /// topmost, while RelayStarted walks it forward.
    /// </summary>
    protected abstract IEnumerable<FormatterBase> GetSinks();

    /// <summary>
    /// Handed out by GetSyncLock; nothing in this class locks on it.
    /// </summary>
    readonly object syncLock = new object();

    protected EventRelay()
    {
        SetOrigin(NamedColors.Yellow);
    }

    internal static readonly ArgbColor DefaultOrigin = NamedColors.Yellow;

    public object GetSyncLock() => syncLock;

    public ArgbColor GetOrigin() => origin;

    public void SetOrigin(ArgbColor value) => origin = value;

    public IEnumerable<FormatMatch> GetSinkEntries(HitTestArgs rect)
    {
        EventRelay source = this;
        return SelectSinkEntries(source, rect);
    }

    /// <summary>
    /// Offers the hit test to the sinks from the last to the first, so an element drawn on top is
    /// found first, and yields every hit.
    /// </summary>
    static IEnumerable<FormatMatch> SelectSinkEntries(EventRelay source, HitTestArgs rect)
    {
        foreach (FormatterBase sink in source.GetSinks().Reverse())
        {
            FormatMatch match = sink.ResolveItem(rect);
            if (match != null)
            {
                yield return match;
            }
        }
    }

    /// <summary>
    /// Builds a new delegate and publishes it only if the field still holds the value it was built
    /// from; if another thread swapped the field first, CompareExchange returns that newer value
    /// and the loop retries on it.
    /// </summary>
    static void CombineHandler<T>(ref EventHandler<T> field, EventHandler<T> handler)
    {
        EventHandler<T> current = field;
        EventHandler<T> previous;
        do
        {
            previous = current;
            var combined = (EventHandler<T>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref field, combined, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Delegate.Remove drops the last matching entry, yields null once the list is empty, and
    /// returns the list unchanged if the handler is absent.
    /// </summary>
    static void RemoveHandler<T>(ref EventHandler<T> field, EventHandler<T> handler)
    {
        EventHandler<T> current = field;
        EventHandler<T> previous;
        do
        {
            previous = current;
            var remaining = (EventHandler<T>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref field, remaining, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// The overloads pick their list by argument type, not by name: ProviderHolder goes to
    /// startedHandlers, ItemHolder to progressHandlers, and the ChangeArgs overloads below to the
    /// received, sent and errored lists.
    /// </summary>
    public void AddCompletedHandler(EventHandler<ProviderHolder> value) => CombineHandler(ref startedHandlers, value);

    public void RemoveCompletedHandler(EventHandler<ProviderHolder> value) => RemoveHandler(ref startedHandlers, value);

    public void AddCompletedHandler(EventHandler<ItemHolder> value) => CombineHandler(ref progressHandlers, value);

    public void RemoveCompletedHandler(EventHandler<ItemHolder> value) => RemoveHandler(ref progressHandlers, value);

    public void AddCompletedHandler(EventHandler<ConnectionInfo> value) => CombineHandler(ref completedHandlers, value);

    public void RemoveCompletedHandler(EventHandler<ConnectionInfo> value) => RemoveHandler(ref completedHandlers, value);

    public void AddCancelledHandler(EventHandler<ConnectionInfo> value) => CombineHandler(ref cancelledHandlers, value);

    public void RemoveCancelledHandler(EventHandler<ConnectionInfo> value) => RemoveHandler(ref cancelledHandlers, value);

    public void AddErroredHandler(EventHandler<ConnectionInfo> value) => CombineHandler(ref failedHandlers, value);

    public void RemoveErroredHandler(EventHandler<ConnectionInfo> value) => RemoveHandler(ref failedHandlers, value);

    public void AddClosedHandler(EventHandler<ConnectionInfo> value) => CombineHandler(ref closedHandlers, value);

    public void RemoveClosedHandler(EventHandler<ConnectionInfo> value) => RemoveHandler(ref closedHandlers, value);

    public void AddCompletedHandler(EventHandler<ChangeArgs> value) => CombineHandler(ref receivedHandlers, value);

    public void RemoveCompletedHandler(EventHandler<ChangeArgs> value) => RemoveHandler(ref receivedHandlers, value);

    public void AddCancelledHandler(EventHandler<ChangeArgs> value) => CombineHandler(ref sentHandlers, value);

    public void RemoveCancelledHandler(EventHandler<ChangeArgs> value) => RemoveHandler(ref sentHandlers, value);

    public void AddErroredHandler(EventHandler<ChangeArgs> value) => CombineHandler(ref erroredHandlers, value);

    public void RemoveErroredHandler(EventHandler<ChangeArgs> value) => RemoveHandler(ref erroredHandlers, value);

    /// <summary>
    /// If no sink marks the event active, activeSink keeps whatever value it held before this call.
    /// </summary>
    public virtual void RelayProgress(object sender, ItemHolder e)
    {
        FormatMatch layer = default(FormatMatch);
        // The hit-test area is built from the event position and the value 10.
        var shapeBounds = new HitTestArgs(e.GetPosition(), 10d);

        foreach (FormatMatch child in this.GetSinkEntries(shapeBounds))
        {
            layer = child;
            // Owner is assigned before the sink's handler runs, so the handler can see which match
            // it was reached through.
            e.Owner = layer;

            layer.Origin().OnStateChanged(e);

            if (e.IsActive())
            {
                activeSink = layer.Origin();
                // Returning here keeps the event from reaching lower sinks and from reaching
                // progressHandlers.
                return;
            }
        }

        // Only events that no sink claimed go on to the relay's own subscribers; the same check
        // guards every forwarder below.
        if (!e.IsActive())
        {
            this.OnProgressed(sender, e);
        }
    }

    public virtual void AttachSink(object sender, ConnectionInfo e)
    {
        // The call is forwarded even when the event is already active, and the sink may mark it
        // active to keep it from completedHandlers.
        if (activeSink != null)
            activeSink.OnItemSelected(e);

        if (!e.IsActive())
        {
            this.OnCompleted(sender, e);
        }
    }

    public virtual void DetachSink(object sender, ConnectionInfo e)
    {
        if (activeSink != null)
        {
            activeSink.OnItemActivated(e);
            // Cleared so later AttachSink calls no longer reach this sink until RelayProgress
            // picks a new one.
            activeSink = null;
        }

        if (!e.IsActive())
        {
            this.OnCancelled(sender, e);
        }
    }

    /// <summary>
    /// Failed and cancelled calls skip the sinks entirely and go straight to failedHandlers and
    /// closedHandlers.
    /// </summary>
    public virtual void ForwardFailed(object sender, ConnectionInfo e)
    {
        if (!e.IsActive())
        {
            this.OnFailed(sender, e);
        }
    }

    public virtual void ForwardCancelled(object sender, ConnectionInfo e)
    {
        if (!e.IsActive())
        {
            this.OnClosed(sender, e);
        }
    }

    /// <summary>
    /// Mirrors RelayProgress for ChangeArgs, except that Owner is not set on the event.
    /// </summary>
    public virtual void RelayReceived(object sender, ChangeArgs e)
    {
        FormatMatch layer = default(FormatMatch);
        var shapeBounds = new HitTestArgs(e.GetPosition(), 10d);

        foreach (FormatMatch child in this.GetSinkEntries(shapeBounds))
        {
            (layer = child).Origin().OnValueChanged(e);

            if (e.IsActive())
            {
                activeErrorSink = layer.Origin();
                return;
            }
        }

        if (!e.IsActive())
        {
            this.OnReceived(sender, e);
        }
    }

    public virtual void DetachErrorSink(object sender, ChangeArgs e)
    {
        if (activeErrorSink != null)
            activeErrorSink.OnValueActivated(e);

        if (!e.IsActive())
        {
            this.OnSent(sender, e);
        }
    }

    public virtual void ReleaseErrorSink(object sender, ChangeArgs e)
    {
        if (activeErrorSink != null)
        {
            activeErrorSink.OnValueReset(e);
            activeErrorSink = null;
        }

        if (!e.IsActive())
        {
            this.OnErrored(sender, e);
        }
    }

    /// <summary>
    /// Unlike the hit tests, this walks the sinks in list order and offers the event to each one
    /// until a sink marks it active.
    /// </summary>
    public virtual void RelayStarted(object sender, ProviderHolder e)
    {
        foreach (FormatterBase part in GetSinks())
        {
            part.OnFrameTicked(e);

            if (e.IsActive())
            {
                break;
            }
        }

        if (!e.IsActive())
        {
            this.OnStarted(sender, e);
        }
    }

    protected virtual void OnStarted(object sender, ProviderHolder e)
    {
        // The null-conditional call reads the field once, so a handler removed on another thread
        // cannot turn the list null between the check and the call.
        startedHandlers?.Invoke(sender, e);
    }

    protected virtual void OnProgressed(object sender, ItemHolder e)
    {
        progressHandlers?.Invoke(sender, e);
    }

    protected virtual void OnCompleted(object sender, ConnectionInfo e)
    {
        completedHandlers?.Invoke(sender, e);
    }

    protected virtual void OnCancelled(object sender, ConnectionInfo e)
    {
        cancelledHandlers?.Invoke(sender, e);
    }

    protected virtual void OnFailed(object sender, ConnectionInfo e)
    {
        failedHandlers?.Invoke(sender, e);
    }

    protected virtual void OnClosed(object sender, ConnectionInfo e)
    {
        closedHandlers?.Invoke(sender, e);
    }

    protected virtual void OnReceived(object sender, ChangeArgs e)
    {
        receivedHandlers?.Invoke(sender, e);
    }

    protected virtual void OnSent(object sender, ChangeArgs e)
    {
        sentHandlers?.Invoke(sender, e);
    }

    protected virtual void OnErrored(object sender, ChangeArgs e)
    {
        erroredHandlers?.Invoke(sender, e);
    }
}
