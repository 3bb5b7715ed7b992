using System;

/// <summary>
/// The CSV writer as ReaderWriterFactory hands it out (TableTextWriter): a record's fields are
/// written to it, and disposing it flushes and closes the text.
/// </summary>
internal interface IRecordWriter : Target, IDisposable
{
}
