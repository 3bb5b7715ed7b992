/*
 * Turns Windows device-change messages into callbacks: an arrival event raises the pressed
 * handlers and a removal-complete event raises the released handlers, each given the name
 * MessageReader reads for this registration's id. The HotKeyBinding built from a control or window
 * handle is disposed with the registration. Handlers are added and removed through
 * compare-and-swap loops rather than locks.
 */
using System;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Registers for device change notifications and raises callbacks on arrival and removal
/// </summary>
internal sealed class HotKeyRegistration : IDisposable
{
    /// <summary>
    /// Win32 WM_DEVICECHANGE message and the two wParam event codes acted on.
    /// </summary>
    private const int WM_DEVICECHANGE = 0x0219;
    private const int DBT_DEVICEARRIVAL = 0x8000;
    private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

    private readonly HotKeyBinding binding;
    private Guid id;
    private HotKeyHandler pressed;
    private HotKeyHandler released;

    public HotKeyRegistration(Control control, Guid id)
    {
        this.id = id;
        binding = new HotKeyBinding(this, control, this.id);
    }

    public HotKeyRegistration(IntPtr handle, Guid id)
    {
        this.id = id;
        binding = new HotKeyBinding(this, handle, this.id);
    }

    public void AddPressedHandler(HotKeyHandler handler)
    {
        CombineHandler(ref pressed, handler);
    }

    public void RemovePressedHandler(HotKeyHandler handler)
    {
        RemoveHandler(ref pressed, handler);
    }

    public void AddReleasedHandler(HotKeyHandler handler)
    {
        CombineHandler(ref released, handler);
    }

    public void RemoveReleasedHandler(HotKeyHandler handler)
    {
        RemoveHandler(ref released, handler);
    }

    public Guid GetId()
    {
        return id;
    }

    protected void OnPressed(string name)
    {
        // Copying to a local first means a handler removed on another thread between the null
        // check and the call cannot leave a null to invoke.
        HotKeyHandler handler = pressed;
        if (handler == null)
            return;
        handler(this, new HotKeyEventArgs(HotKeyKind.Pressed, id, name));
    }

    protected void OnReleased(string name)
    {
        HotKeyHandler handler = released;
        if (handler == null)
            return;
        handler(this, new HotKeyEventArgs(HotKeyKind.Released, id, name));
    }

    internal void HandleMessage(Message message)
    {
        // Only device-change messages are accepted; any other message throws instead of being
        // ignored.
        if (message.Msg != WM_DEVICECHANGE)
            throw new HotKeyException(StringTable.Lookup(1354058397));

        if ((int)message.WParam == DBT_DEVICEARRIVAL)
        {
            string name = MessageReader.ReadName(message, id);
            // A null name means no event is raised for this message.
            if (name != null)
                OnPressed(name);
        }

        if ((int)message.WParam == DBT_DEVICEREMOVECOMPLETE)
        {
            string name = MessageReader.ReadName(message, id);
            if (name != null)
                OnReleased(name);
        }
    }

    public void Dispose()
    {
        Dispose5(true);
        GC.SuppressFinalize(this);
    }

    protected void Dispose5(bool disposing)
    {
        if (disposing)
            binding.Dispose();
    }

    /// <summary>
    /// The combined delegate is stored only if the field still holds the value it was built from;
    /// if another thread changed it meanwhile, the loop retries with the newer value so no handler
    /// is lost.
    /// </summary>
    private static void CombineHandler(ref HotKeyHandler field, HotKeyHandler handler)
    {
        HotKeyHandler current = field;
        HotKeyHandler original;
        do
        {
            original = current;
            HotKeyHandler combined = (HotKeyHandler)Delegate.Combine(original, handler);
            current = Interlocked.CompareExchange(ref field, combined, original);
        } while (!ReferenceEquals(current, original));
    }

    private static void RemoveHandler(ref HotKeyHandler field, HotKeyHandler handler)
    {
        HotKeyHandler current = field;
        HotKeyHandler original;
        do
        {
            original = current;
            // Removing a handler that was never added leaves the invocation list unchanged.
            HotKeyHandler remaining = (HotKeyHandler)Delegate.Remove(original, handler);
            current = Interlocked.CompareExchange(ref field, remaining, original);
        } while (!ReferenceEquals(current, original));
    }
}
