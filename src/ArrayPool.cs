/// <summary>
/// The program's shared array pool. Instance() is one pool per element type; renting and returning
/// hand on to System.Buffers' shared pool, so a returned array may be rented again by any caller.
/// </summary>
internal sealed class ArrayPool<T>
{
    private static readonly ArrayPool<T> instance = new ArrayPool<T>();

    private ArrayPool()
    {
    }

    public static ArrayPool<T> Instance()
    {
        return instance;
    }

    /// <summary>
    /// The array may be longer than asked for; callers bound their reads and writes themselves.
    /// </summary>
    public T[] Rent(int minimumLength)
    {
        return System.Buffers.ArrayPool<T>.Shared.Rent(minimumLength);
    }

    public void Return(T[] array, bool clearArray)
    {
        System.Buffers.ArrayPool<T>.Shared.Return(array, clearArray);
    }
}
