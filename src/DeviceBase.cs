using System;
using System.Threading;

/// <summary>
/// The base of every device class. It owns the opened DeviceHost: a reader thread takes each
/// transfer from the device's IN pipe into a BinaryStreamReader and hands the complete message to
/// OnMessageReceived, a timer calls OnUpdate every UpdateInterval milliseconds, and SendCommand
/// writes a CommandBuffer to the device. It also keeps what the subclasses read from the string
/// descriptors: the build date (4) and time (5), the display name made from them, the model code
/// and the parsed build timestamp.
/// </summary>
public abstract class DeviceBase : IDisposable
{
    private const int UpdateInterval = 100;

    private const int ReadSize = 65536;

    private readonly DeviceHost host;

    private readonly object sendLock = new object();

    private readonly object timerLock = new object();

    private readonly Timer updateTimer;

    private EventHandler<EventArgs> disconnected;

    private string buildDate;

    private string buildTime;

    private string displayName;

    private int modelCode;

    private volatile bool disposed;

    protected DateTime buildTimestamp;

    protected bool enabled;

    protected DeviceBase(DeviceHost host)
    {
        this.host = host;
        Thread reader = new Thread(ReadLoop);
        reader.IsBackground = true;
        reader.Start();
        updateTimer = new Timer(OnTimer, null, UpdateInterval, Timeout.Infinite);
    }

    /// <summary>
    /// Runs on the reader thread, once for each message the device sends.
    /// </summary>
    internal abstract void OnMessageReceived(object sender, ContextEventArgs e);

    /// <summary>
    /// Runs on a timer thread; the next call waits until this one has returned.
    /// </summary>
    internal abstract void OnUpdate();

    /// <summary>
    /// Raised on the reader thread when the device goes away while this object is not disposed.
    /// </summary>
    public void AddDisconnected(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> current = disconnected;
        EventHandler<EventArgs> original;
        do
        {
            original = current;
            EventHandler<EventArgs> combined = (EventHandler<EventArgs>)Delegate.Combine(original, handler);
            current = Interlocked.CompareExchange(ref disconnected, combined, original);
        }
        while (current != original);
    }

    public string GetDisplayName()
    {
        return displayName;
    }

    protected void SetDisplayName(string value)
    {
        displayName = value;
    }

    public string GetBuildDate()
    {
        return buildDate;
    }

    protected void SetBuildDate(string value)
    {
        buildDate = value;
    }

    public string GetBuildTime()
    {
        return buildTime;
    }

    protected void SetBuildTime(string value)
    {
        buildTime = value;
    }

    public int GetModelCode()
    {
        return modelCode;
    }

    protected void SetModelCode(int value)
    {
        modelCode = value;
    }

    /// <summary>
    /// A writer for a raw block, without a command code.
    /// </summary>
    internal CommandBuffer CreateWriter()
    {
        return new CommandBuffer();
    }

    /// <summary>
    /// One packet a call; calls from several threads go out one after the other.
    /// </summary>
    internal void SendCommand(CommandBuffer command)
    {
        ArraySegment<byte> packet = command.ToArraySegment();
        try
        {
            lock (sendLock)
            {
                host.Write(packet.Array, packet.Offset, packet.Count);
            }
        }
        finally
        {
            ArrayPool<byte>.Instance().Return(packet.Array, false);
        }
    }

    /// <summary>
    /// Each transfer is one message: the reader takes no header, so the whole transfer is its
    /// payload. A handler that throws is logged and the next message is still read.
    /// </summary>
    private void ReadLoop()
    {
        byte[] buffer = new byte[ReadSize];
        using (BinaryStreamReader reader = new BinaryStreamReader())
        {
            int count;
            while ((count = host.Read(buffer, 0, buffer.Length)) > 0)
            {
                ArraySegment<byte> segment = new ArraySegment<byte>(buffer, 0, count);
                int offset = 0;
                do
                {
                    offset += reader.WriteSegment(segment, offset);
                    if (reader.GetState() == StreamState.Complete)
                    {
                        try
                        {
                            OnMessageReceived(this, new ContextEventArgs(reader));
                        }
                        catch (Exception ex)
                        {
                            FormRegistry.CaptureError(ex);
                        }
                        reader.Reset();
                    }
                }
                while (offset < count);
            }
        }
        if (!disposed)
        {
            disconnected?.Invoke(this, EventArgs.Empty);
        }
    }

    private void OnTimer(object state)
    {
        if (disposed)
        {
            return;
        }
        try
        {
            OnUpdate();
        }
        catch (Exception ex)
        {
            FormRegistry.CaptureError(ex);
        }
        lock (timerLock)
        {
            if (!disposed)
            {
                updateTimer.Change(UpdateInterval, Timeout.Infinite);
            }
        }
    }

    public void Dispose()
    {
        lock (timerLock)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            updateTimer.Dispose();
        }
        host.Dispose();
    }
}
