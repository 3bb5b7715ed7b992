/// <summary>
/// Base of the CSV parser's buffered reader, BufferedCharReader.
/// </summary>
internal abstract class ReaderBase
{
}
