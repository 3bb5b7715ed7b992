using System.IO;

/// <summary>
/// A single place that creates the CSV parser, reader, writer and collection types, so callers
/// never construct them directly.
/// </summary>
internal sealed class ReaderWriterFactory : bae
{
	public vp CreateParser(TextReader reader, CsvConfiguration rowCreator)
	{
		return new aok(reader, rowCreator);
	}

	public vp CreateParser(TextReader reader)
	{
		return new aok(reader);
	}

	/// <summary>
	/// The reader can be built from raw text with or without a configuration, or on top of an
	/// existing parser.
	/// </summary>
	public axo CreateReader(TextReader reader, CsvConfiguration rowCreator)
	{
		return new BindingEvaluator(reader, rowCreator);
	}

	public axo CreateReader(TextReader reader)
	{
		return new BindingEvaluator(reader);
	}

	public axo CreateReader(vp reader)
	{
		return new BindingEvaluator(reader);
	}

	public app CreateWriter(TextWriter writer, CsvConfiguration rowExtractor)
	{
		return new TableTextWriter(writer, rowExtractor);
	}

	public app CreateWriter(TextWriter writer)
	{
		return new TableTextWriter(writer);
	}

	public ary<T> CreateCollection<T>()
	{
		return new aiu<T>();
	}
}
