/// <summary>
/// A pool that lends arrays and takes them back, so buffers can be reused.
/// </summary>
internal interface ArrayBuffer<T>
{
    T[] Rent(int minimumLength);

    void Return(T[] array);
}
