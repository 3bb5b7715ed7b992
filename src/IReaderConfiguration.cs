using System;
using System.Text;

/// <summary>
/// How the CSV parser splits the text: buffer size, delimiter and quote, whether bytes are
/// counted (in which encoding), and what happens to a field whose quotes were broken.
/// </summary>
internal interface IReaderConfiguration
{
    int BufferSize { get; }

    string Delimiter { get; }

    char Quote { get; }

    bool CountBytes { get; }

    Encoding Encoding { get; }

    Action<CsvReader> FieldProcessed { get; }
}
