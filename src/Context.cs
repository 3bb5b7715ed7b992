using System;

/// <summary>
/// The current record of the CSV reader as its converters see it: fields by index or by header name,
/// converted or as text, and the reading state and settings behind them.
/// </summary>
internal interface Context
{
    CsvReader GetContext();

    IWriterConfiguration GetConfiguration();

    string this[int index] { get; }

    string GetField(int index);

    string GetField(string name);

    object GetField(Type type, int index);

    T GetField<T>(int index);

    bool TryGetField<T>(int index, out T field);

    bool TryGetField<T>(string name, int index, out T field);

    bool TryGetField(Type type, string name, int index, out object field);
}
