using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Histogram helpers. Linspace builds the bin edges and Histogram counts values between consecutive
/// edges.
/// </summary>
internal static class Binning
{
    /// <summary>
    /// Divides the interval from min to max into the specified number of
    /// equal steps
    /// </summary>
    /// <param name="min">The minimum value (starting point) of the interval</param>
    /// <param name="max">The maximum value (ending point) of the interval</param>
    /// <param name="n">The number of steps to divide the interval into</param>
    /// <returns>The steplist (a list of doubles)</returns>
    public static IReadOnlyList<double> Linspace(double min, double max, int n)
    {
        if (n < 1)
        {
            throw new ArgumentException(StringTable.Lookup(1354103505), StringTable.Lookup(1354103471));
        }

        if (double.IsNaN(min) || double.IsInfinity(min))
        {
            throw new ArgumentException(StringTable.Lookup(1354103458), StringTable.Lookup(1354103414));
        }

        if (double.IsNaN(max) || double.IsInfinity(max))
        {
            throw new ArgumentException(StringTable.Lookup(1354103458), StringTable.Lookup(1354103401));
        }

        if (max <= min)
        {
            throw new ArgumentException(StringTable.Lookup(1354103388), StringTable.Lookup(1354103339));
        }

        // Sized n + 1 because both end points are included.
        var steplist = new List<double>(n + 1);

        steplist.Add(min);
        for (var i = 1; i < n; i++)
        {
            // Each edge is computed from min directly rather than by adding a step repeatedly, so
            // rounding error does not build up along the list.
            steplist.Add(min + ((max - min) * i / n));
        }

        // max is appended as given, so the last edge is exactly max and not a rounded sum.
        steplist.Add(max);

        return steplist;
    }

    /// <summary>
    /// Given an IEnumerable over doubles and a list of bins,
    /// produces a count / density histogram
    /// </summary>
    /// <param name="data">The data set</param>
    /// <param name="steplist">
    /// List of bins (steps) for histogram. It is sorted and freed of duplicates
    /// before being used.
    /// </param>
    /// <param name="settings">
    /// Decides which bin a value lying on a step belongs to, whether values on the
    /// outermost steps are counted, and how values outside the steplist are handled.
    /// </param>
    /// <returns>The bins with their density and count</returns>
    public static IList<Range> Histogram(
        IEnumerable<double> data,
        IReadOnlyList<double> steplist,
        PipeDescriptor settings)
    {
        if (data == null)
        {
            throw new ArgumentNullException(StringTable.Lookup(1354103326));
        }

        if (steplist == null)
        {
            throw new ArgumentNullException(StringTable.Lookup(1354103313));
        }

        if (settings == null)
        {
            throw new ArgumentNullException(StringTable.Lookup(1354103300));
        }

        // BinarySearch below needs ascending order. Duplicate edges would create zero-width bins.
        // The caller's list is left unchanged.
        var steplistCopy = steplist.Distinct().OrderBy(x => x).ToList();

        if (steplistCopy.Count < 2)
        {
            throw new ArgumentException(StringTable.Lookup(1354103807), StringTable.Lookup(1354103749));
        }

        if (steplistCopy.Any(step => double.IsNaN(step) || double.IsInfinity(step)))
        {
            throw new ArgumentException(StringTable.Lookup(1354103736), StringTable.Lookup(1354103693));
        }

        // There is one bin between each pair of neighbouring edges.
        var counts = new int[steplistCopy.Count - 1];

        long total = 0;
        foreach (var value in data)
        {
            double d = value;
            if (double.IsNaN(d) || double.IsInfinity(d))
            {
                throw new ArgumentException(StringTable.Lookup(1354103680), StringTable.Lookup(1354103642));
            }

            // A negative result is the complement of the index of the next larger edge. With edges
            // [0, 1, 2], 1.5 gives ~i = 2, so it goes in bin 1. -1 gives bin -1 and 3 gives bin 2;
            // both are out of range.
            var i = steplistCopy.BinarySearch(d);
            bool success = false;
            if (i < 0)
            {
                i = ~i - 1;
                if (i >= 0 && i < counts.Length)
                {
                    counts[i]++;
                    success = true;
                }
            }
            else if (settings.GetEndpointDirection() == EndpointDirection.Right)
            {
                if (i > 0)
                {
                    counts[i - 1]++;
                    success = true;
                }
                else if (settings.GetTransferOptions() == TransferOptions.IncludeOuterSteps)
                {
                    counts[i]++;
                    success = true;
                }
            }
            else
            {
                // A value exactly on edge i belongs to the bin that starts there. A value on the
                // last edge is counted only with IncludeOuterSteps, and then goes in the last bin.
                if (i < counts.Length)
                {
                    counts[i]++;
                    success = true;
                }
                else if (settings.GetTransferOptions() == TransferOptions.IncludeOuterSteps)
                {
                    counts[i - 1]++;
                    success = true;
                }
            }

            if (success)
            {
                total++;
            }
            else
            {
                switch (settings.GetEndpointType())
                {
                    case EndpointType.Throw:
                        throw new ArgumentOutOfRangeException(
                            StringTable.Lookup(1354103629),
                            string.Format(
                                StringTable.Lookup(1354103616),
                                d));
                    // The value is counted in the denominator but in no bin, so the densities then
                    // add up to less than 1.
                    case EndpointType.CountInTotal:
                        total++;
                        break;
                    default:
                        continue;
                }
            }
        }

        // Avoids division by zero when nothing was counted; every density is then 0.
        if (total == 0)
        {
            total = 1;
        }

        var bins = new List<Range>(counts.Length);
        for (var i = 0; i < steplistCopy.Count - 1; i++)
        {
            var count = counts[i];
            bins.Add(new Range(
                steplistCopy[i],
                steplistCopy[i + 1],
                count / (double)total,
                count));
        }

        return bins;
    }
}
