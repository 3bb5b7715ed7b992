using System.Threading;

/// <summary>
/// A counter shared between threads; Increment gives each caller its own value.
/// </summary>
internal sealed class AtomicCounter
{
    private int value;

    public AtomicCounter(int value)
    {
        this.value = value;
    }

    public int Increment()
    {
        return Interlocked.Increment(ref value);
    }
}
