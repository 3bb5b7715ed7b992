using System;

/// <summary>
/// The CSV reader as ReaderWriterFactory hands it out (BindingEvaluator): the current record's
/// fields are read from it, and disposing it closes the text.
/// </summary>
internal interface IRecordReader : Context, IDisposable
{
}
