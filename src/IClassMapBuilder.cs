/// <summary>
/// A builder of the class map of T, as ReaderWriterFactory.CreateCollection hands it out (ClassMapBuilder).
/// </summary>
internal interface IClassMapBuilder<T>
{
}
