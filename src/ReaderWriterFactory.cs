/*
 * Creates the CSV parsers, record readers, record writers and class map builders behind
 * IReaderWriterFactory, and each call returns a new object. Overloads without a CsvConfiguration
 * use the constructed type's constructor that takes none.
 */
using System.IO;

internal sealed class ReaderWriterFactory : IReaderWriterFactory
{
	public ICsvParser CreateParser(TextReader reader, CsvConfiguration rowCreator)
	{
		return new CsvParser(reader, rowCreator);
	}

	public ICsvParser CreateParser(TextReader reader)
	{
		return new CsvParser(reader);
	}

	public IRecordReader CreateReader(TextReader reader, CsvConfiguration rowCreator)
	{
		return new BindingEvaluator(reader, rowCreator);
	}

	public IRecordReader CreateReader(TextReader reader)
	{
		return new BindingEvaluator(reader);
	}

	/// <summary>
	/// Builds the reader over an existing parser instead of a TextReader.
	/// </summary>
	public IRecordReader CreateReader(ICsvParser reader)
	{
		return new BindingEvaluator(reader);
	}

	public IRecordWriter CreateWriter(TextWriter writer, CsvConfiguration rowExtractor)
	{
		return new TableTextWriter(writer, rowExtractor);
	}

	public IRecordWriter CreateWriter(TextWriter writer)
	{
		return new TableTextWriter(writer);
	}

	public IClassMapBuilder<T> CreateCollection<T>()
	{
		return new ClassMapBuilder<T>();
	}
}
