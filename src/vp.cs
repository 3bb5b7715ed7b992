using System;

/// <summary>
/// Splits CSV text into records of fields, one record a call; aok is the parser.
/// </summary>
internal interface vp : IDisposable
{
    CsvReader GetContext();

    string[] Read();
}
