using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Helpers for formatting strings.
/// </summary>
internal static partial class FormatHelpers
{
    private static readonly Regex PossibleFormatItems = new Regex(StringTable.Lookup(1353981456));

    /// <summary>
    /// Replaces the format items in <paramref name="format"/>, passing the result into <see cref="string.Format(IFormatProvider, string, object[])"/>.
    /// </summary>
    /// <param name="formatProvider">The format provider.</param>
    /// <param name="format">The format string.</param>
    /// <param name="singleParameter">An object with the parameters of the format string.</param>
    /// <param name="parameters">Other parameters that are passed to <see cref="string.Format(IFormatProvider, string, object[])"/>.</param>
    /// <returns>The formatted value.</returns>
    public static string FormatTemplate(IFormatProvider formatProvider, string format, object singleParameter, object[] parameters)
    {
        var context = new ReplaceContext();
        context.Argument = singleParameter;
        context.Provider = formatProvider;
        // Named items are replaced from the single argument first; the result then goes through
        // string.Format, so any braces left in it must be valid format items for the given
        // parameters.
        string result = PossibleFormatItems.Replace(format, new MatchEvaluator(context.mlj));

        result = string.Format(context.Provider, result, parameters);

        return result;
    }

    /// <summary>
    /// Null or empty names get a fixed text; names already holding the marker come back unchanged;
    /// others are wrapped in a prefix and suffix.
    /// </summary>
    public static string Label(string fieldName)
    {
        string thing = fieldName;

        if (string.IsNullOrEmpty(thing))
        {
            return StringTable.Lookup(1354098406);
        }

        string preparedFieldName = fieldName;

        if (preparedFieldName.Contains(StringTable.Lookup(1354104546)))
        {
            return preparedFieldName;
        }

        return StringTable.Lookup(1354101393) + fieldName + StringTable.Lookup(1354101360);
    }

    /// <summary>
    /// Converts an enumerable thing into a sequence of strings.
    /// </summary>
    /// <param name="thing">(this) The <see cref="IEnumerable"/> thing.</param>
    /// <param name="start">The segment to write on starting a sequence.</param>
    /// <param name="end">The segment to write on ending a sequence.</param>
    /// <param name="provider">The <see cref="IFormatProvider"/> culture to use.</param>
    /// <returns>A sequence of strings.</returns>
    public static IEnumerable<string> Join(this IEnumerable thing, string start, string end, IFormatProvider provider)
    {
        // The sequence is produced lazily, so the enumerable is not read until the result is
        // enumerated; -2 is the initial state passed to the enumerator.
        return new FormatEnumerator(-2)
        {
            mls = thing,
            mlq = start,
            mlo = end,
            mlu = provider,
        };
    }

    private sealed partial class ReplaceContext
    {
        public object Argument;

        public IFormatProvider Provider;
    }
}
