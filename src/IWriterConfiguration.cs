using System;
using System.Globalization;

/// <summary>
/// How the CSV reader turns records into values: header row, culture, converters and their
/// options, class maps, header-name matching, and what an error while creating a record does.
/// </summary>
internal interface IWriterConfiguration
{
    bool HasHeaderRecord();

    CultureInfo GetCulture();

    HandlerRegistry ConverterCache();

    TypeRegistry GetTypeConverterOptionsCache();

    ComponentRegistry GetMaps();

    ClassMapBase CreateMap(Type type);

    Func<string, int, string> GetPropertyNameFormatter();

    Func<LookupException, bool> GetErrorHandler();
}
