using System;
using System.Threading;

/// <summary>
/// The IAsyncResult of a pipe transfer. WinUsbDevice completes it with Complete(synchronously, error,
/// bytes, invokeDirectly); the End call reads the byte count with BytesTransferred() and the error with Error().
/// </summary>
internal sealed class AsyncOperation : IAsyncResult, IDisposable
{
    private readonly AsyncCallback callback;
    private readonly object state;
    private readonly ManualResetEvent waitHandle = new ManualResetEvent(false);
    private volatile bool completed;
    private bool completedSynchronously;
    private int bytesTransferred;
    private Exception error;

    public AsyncOperation(AsyncCallback callback, object state)
    {
        this.callback = callback;
        this.state = state;
    }

    public object AsyncState => state;

    public WaitHandle AsyncWaitHandle => waitHandle;

    public bool CompletedSynchronously => completedSynchronously;

    public bool IsCompleted => completed;

    public int BytesTransferred()
    {
        return bytesTransferred;
    }

    public Exception Error()
    {
        return error;
    }

    /// <summary>
    /// A completion that arrives on an I/O thread calls the callback there (invokeDirectly);
    /// one that comes while the transfer is being started queues it, so the Begin call returns
    /// first.
    /// </summary>
    public void Complete(bool synchronously, Exception error, int bytesTransferred, bool invokeDirectly)
    {
        this.completedSynchronously = synchronously;
        this.error = error;
        this.bytesTransferred = bytesTransferred;
        completed = true;
        waitHandle.Set();
        if (callback == null)
        {
            return;
        }
        if (invokeDirectly)
        {
            callback(this);
        }
        else
        {
            ThreadPool.QueueUserWorkItem(_ => callback(this));
        }
    }

    public void Dispose()
    {
        waitHandle.Close();
    }
}
