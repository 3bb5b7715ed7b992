/// <summary>
/// A builder of the class map of T, as ReaderWriterFactory.CreateCollection hands it out (aiu).
/// </summary>
internal interface ary<T>
{
}
