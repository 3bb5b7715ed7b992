using System;

/// <summary>
/// Splits CSV text into records of fields, one record a call; CsvParser is the parser.
/// </summary>
internal interface ICsvParser : IDisposable
{
    CsvReader GetContext();

    string[] Read();
}
