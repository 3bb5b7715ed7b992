/*
 * Keeps an optional set of integer items in an EnumFlagMap whose edits are gated by StoreState and
 * followed by a change notification. The store is created lazily and dropped to null to clear it,
 * and the changed delegate is swapped with a compare-and-swap loop when handlers are added or
 * removed. The color helpers use item membership to choose between a given color and an origin
 * taken from the parent.
 */
using System;
using System.Collections.Generic;
using System.Threading;

internal abstract class ObservableStoreBase : NotifyBase {

    private EnumFlagMap store;
    private EventHandler changed;
    private bool enabled;
    private StoreState state;

    protected ObservableStoreBase() {
        SetEnabled(true);
        SetState(StoreState.None);
    }

    public void AddChangedHandler(EventHandler handler) {
        EventHandler current = changed;
        EventHandler previous;
        do {
            previous = current;
            // If another thread replaced the delegate after it was read, CompareExchange returns
            // that newer value and the loop retries, so a concurrent add is not lost.
            EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref changed, combined, previous);
        } while (!ReferenceEquals(current, previous));
    }

    public void RemoveChangedHandler(EventHandler handler) {
        EventHandler current = changed;
        EventHandler previous;
        do {
            previous = current;
            EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref changed, remaining, previous);
        } while (!ReferenceEquals(current, previous));
    }

    public bool IsEnabled() {
        return enabled;
    }

    public void SetEnabled(bool value) {
        enabled = value;
    }

    public StoreState GetState() {
        return state;
    }

    public void SetState(StoreState value) {
        state = value;
    }

    protected ArgbColor ResolveFallbackSource() {
        if (GetParent() != null) {
            return GetParent().GetOrigin().ReplaceIfWhite(EventRelay.DefaultOrigin);
        }
        return EventRelay.DefaultOrigin;
    }

    public bool HasStore() {
        return store != null;
    }

    public IEnumerable<int> EnumerateItems() {
        // Reading builds an empty store on demand without notifying handlers, unlike CreateStore.
        EnsureStore();
        return store.GetKeyValues();
    }

    public void ClearStore() {
        store = null;
        OnChanged(null);
    }

    public void Reset() {
        store = null;
        OnChanged(null);
    }

    public bool ContainsItem(int item) {
        if (store == null) {
            return false;
        }
        // An item of -1 asks whether the store is a singleton rather than whether a flag is set.
        if (item == -1) {
            return store.IsSingleton;
        }
        return store.HasFlag(item, null);
    }

    public void CreateStore() {
        // Uses EnumFlagMap.GetInstance and notifies handlers, whereas EnsureStore builds a plain
        // instance silently.
        store = EnumFlagMap.GetInstance();
        OnChanged(null);
    }

    public void InsertItem(int item) {
        if (GetState() == StoreState.None) {
            throw new InvalidOperationException(StringTable.Lookup(1354098977));
        }
        EnsureStore();
        // In Single state the existing items are cleared first, so after the insert the store
        // holds only this item.
        if (GetState() == StoreState.Single) {
            store.Reset();
        }
        store.SetFlag(item, null);
        OnChanged(null);
    }

    public void RemoveItem(int item) {
        if (GetState() == StoreState.None) {
            throw new InvalidOperationException(StringTable.Lookup(1353979620));
        }
        EnsureStore();
        store.RemoveFlag(item, null);
        OnChanged(null);
    }

    protected ArgbColor ResolveOrDefault(ArgbColor color, int item) {
        // An empty color yields Transparent, a contained item yields the fallback origin, and
        // otherwise the given color passes through.
        if (color.IsEmpty()) {
            return NamedColors.Transparent;
        }
        if (ContainsItem(item)) {
            return ResolveFallbackSource();
        }
        return color;
    }

    protected ArgbColor ResolveChain(ArgbColor color, int item) {
        return ResolveOrDefault(color, item);
    }

    private void EnsureStore() {
        if (store == null) {
            store = new EnumFlagMap();
        }
    }

    private void OnChanged(EventArgs args) {
        // Copied to a local so that a handler removed between the null check and the call cannot
        // cause a null invocation.
        EventHandler handler = changed;
        if (handler != null) {
            handler(this, args);
        }
    }
}
