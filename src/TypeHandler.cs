/*
 * Holds optional parsing settings (culture, date/time, time-span and number styles, aliases) plus
 * three string lists that callers edit in place. Merge folds an array of handlers into the first
 * one, in order. A scalar setting from a later handler overrides the earlier one when it is set,
 * and a list overrides when it is not empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal sealed class TypeHandler
{
    /// <summary>
    /// The default lists are empty, so Merge treats any non-empty list as a value to carry over.
    /// </summary>
    private static readonly string[] DefaultPatterns = Array.Empty<string>();
    private Nullable<DateTimeStyles> dateTimeStyles;
    private Nullable<TimeSpanStyles> timeSpanStyles;
    private Nullable<NumberStyles> numberStyles;
    private string[] aliases;
    /// <summary>
    /// Each instance gets its own list, seeded from the shared empty default.
    /// </summary>
    private readonly List<string> patterns = new List<string>(DefaultPatterns);
    private static readonly string[] DefaultExclusions = Array.Empty<string>();
    private readonly List<string> exclusions = new List<string>(DefaultExclusions);
    private static readonly string[] DefaultMarkers = Array.Empty<string>();
    private readonly List<string> markers = new List<string>(DefaultMarkers);
    private CultureInfo culture;

    public CultureInfo Culture()
    {
        return this.culture;
    }

    public void Culture(CultureInfo value)
    {
        this.culture = value;
    }

    public DateTimeStyles? DateTimeStyles()
    {
        return this.dateTimeStyles;
    }

    public void DateTimeStyles(DateTimeStyles? value)
    {
        this.dateTimeStyles = value;
    }

    public TimeSpanStyles? TimeSpanStyles()
    {
        return this.timeSpanStyles;
    }

    public void TimeSpanStyles(TimeSpanStyles? value)
    {
        this.timeSpanStyles = value;
    }

    public NumberStyles? NumberStyles()
    {
        return this.numberStyles;
    }

    public void NumberStyles(NumberStyles? value)
    {
        this.numberStyles = value;
    }

    public string[] Aliases()
    {
        return this.aliases;
    }

    public void Aliases(string[] value)
    {
        this.aliases = value;
    }

    /// <summary>
    /// Returns the live list, so callers add and remove entries directly.
    /// </summary>
    public List<string> Patterns() => this.patterns;

    public List<string> Exclusions() => this.exclusions;

    public List<string> Markers() => this.markers;

    public static TypeHandler Merge(TypeHandler[] handlers)
    {
        // Null or empty input gives null rather than a new handler.
        if (handlers == null || handlers.Length == 0)
            return null;
        // The first handler is the target itself: it is changed in place and returned, not copied.
        var target = handlers[0];
        for (var index = 1; index < handlers.Length; index++)
        {
            var source = handlers[index];
            // Null entries after the first are skipped.
            if (source == null)
                continue;
            // The last handler that sets a value wins: for cultures X, unset, Y in that order, the
            // result is Y.
            if (source.Culture() != null)
                target.Culture(source.Culture());
            if (source.DateTimeStyles().HasValue)
                target.DateTimeStyles(source.DateTimeStyles());
            if (source.TimeSpanStyles().HasValue)
                target.TimeSpanStyles(source.TimeSpanStyles());
            if (source.NumberStyles().HasValue)
                target.NumberStyles(source.NumberStyles());
            if (source.Aliases() != null)
                target.Aliases(source.Aliases());
            // Lists are replaced, not appended to: [p] followed by [q, r] gives [q, r], and a
            // later empty list leaves the target unchanged.
            if (!DefaultPatterns.SequenceEqual(source.Patterns()))
            {
                target.Patterns().Clear();
                target.Patterns().AddRange(source.Patterns());
            }

            if (!DefaultExclusions.SequenceEqual(source.Exclusions()))
            {
                target.Exclusions().Clear();
                target.Exclusions().AddRange(source.Exclusions());
            }

            // Skipping here only bypasses the markers copy; earlier settings from this handler are
            // already applied.
            if (DefaultMarkers.SequenceEqual(source.Markers()))
                continue;
            target.Markers().Clear();
            target.Markers().AddRange(source.Markers());
        }

        return target;
    }
}
