/// <summary>
/// The builder of the class map of T that ReaderWriterFactory.CreateCollection creates.
/// </summary>
internal sealed class ClassMapBuilder<T> : IClassMapBuilder<T>
{
}
