/// <summary>
/// Creates the CSV copy's parser, reader, writer and class map builders (ReaderWriterFactory).
/// </summary>
internal interface IReaderWriterFactory
{
}
