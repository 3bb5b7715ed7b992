using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// How the CSV copy turns records into values and back: header row, culture, converters and their
/// options, class maps, header-name matching, what an error while creating a record does, and the
/// order of a dynamic record's keys (null for the record's own).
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

    IComparer<string> KeyComparer();
}
