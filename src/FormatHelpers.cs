using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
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
        string result = PossibleFormatItems.Replace(format, new MatchEvaluator(context.ReplaceFormatItem));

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
            Values = thing,
            PropertyPath = start,
            Format = end,
            Provider = provider,
        };
    }

    /// <summary>
    /// The value of the named member of item: a property, or else a method without parameters
    /// of that name or of that name with Get before it. Null when there is none.
    /// </summary>
    private static object ReadMember(object item, string name)
    {
        if (item == null || string.IsNullOrEmpty(name))
        {
            return item;
        }
        Type type = item.GetType();
        PropertyInfo property = type.GetProperty(name);
        if (property != null)
        {
            return property.GetValue(item, null);
        }
        MethodInfo method = type.GetMethod(name, Type.EmptyTypes) ?? type.GetMethod("Get" + name, Type.EmptyTypes);
        return method != null ? method.Invoke(item, null) : null;
    }

    private sealed partial class ReplaceContext
    {
        public object Argument;

        public IFormatProvider Provider;

        /// <summary>
        /// Replaces one format item: its first group names a member of the argument, its second
        /// (if any) is the format, colon included. An item that is a number is left for
        /// string.Format; an unknown member gives empty text.
        /// </summary>
        public string ReplaceFormatItem(Match match)
        {
            string name = match.Groups[1].Value;
            if (name.Length > 0 && char.IsDigit(name[0]))
            {
                return match.Value;
            }
            object value = ReadMember(Argument, name);
            if (value == null)
            {
                return string.Empty;
            }
            return string.Format(Provider, "{0" + match.Groups[2].Value + "}", value);
        }
    }

    /// <summary>
    /// The sequence Join returns: FormatValues over Values, each item's property path PropertyPath (the item
    /// itself when none is named) formatted with Label(Format) in the culture Provider.
    /// </summary>
    private sealed class FormatEnumerator : IEnumerable<string>
    {
        public IEnumerable Values;

        public string PropertyPath;

        public string Format;

        public IFormatProvider Provider;

        public FormatEnumerator(int state)
        {
        }

        public IEnumerator<string> GetEnumerator()
        {
            return FormatValues(Values, Format, PropertyPath, Provider).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
