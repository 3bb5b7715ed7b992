/*
 * Formats each value with one template built by Label from format, in the given provider. When a
 * converter spec is given, each value first passes through a FormatConverter that is built once
 * for the whole sequence. Nothing is formatted until the result is enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal static partial class FormatHelpers
{
    private static IEnumerable<string> FormatValues(IEnumerable values, string format, string converterSpec, IFormatProvider provider)
    {
        string template = Label(format);
        if (string.IsNullOrEmpty(converterSpec))
        {
            foreach (object value in values)
            {
                yield return string.Format(provider, template, value);
            }
        }
        else
        {
            FormatConverter converter = new FormatConverter(converterSpec);
            foreach (object value in values)
            {
                yield return string.Format(provider, template, converter.Resolve(value));
            }
        }
    }
}
