/*
 * Holds a range record with start and stop positions and quote values, and finds the record for a
 * position in a list sorted by Start.
 */
using System.Collections.Generic;

internal sealed class Range2
{
    /// <summary>
    /// Empty has NaN in all five fields that IsValid checks, so it always reports invalid.
    /// </summary>
    public static readonly Range2 Empty = new Range2(double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, 0d, 0d);

    public Range2(double start, double stop, double bid, double ask, double mid, double spread = 0d, double weight = 0d)
    {
        Start = start;
        Stop = stop;
        Bid = bid;
        Ask = ask;
        Mid = mid;
        Spread = spread;
        Weight = weight;
    }

    public double Start { get; set; }

    public double Stop { get; set; }

    public double Bid { get; set; }

    public double Ask { get; set; }

    public double Mid { get; set; }

    public double Spread { get; set; }

    public double Weight { get; set; }

    /// <summary>
    /// Interpolation search for the last item whose Start is at or below value, beginning at the
    /// caller's guess. With Starts 0,10,20,30, value 25 and guess 0: Start 0 is lower, so low
    /// becomes 1; the next guess is 1+(int)(15*3/20)=3, whose 30 is higher, so high becomes 2; the
    /// next guess 1+(int)(15*2/10)=4 lies above high, so 2 is returned. An empty list returns 0.
    /// </summary>
    public static int FindIndex(List<Range2> items, double value, int guess)
    {
        int lastLower = 0;
        int low = 0;
        int high = items.Count - 1;
        while (low <= high)
        {
            if (guess < low)
            {
                return lastLower;
            }

            if (guess > high)
            {
                return high;
            }

            double current = items[guess].Start;
            if (current.Equals(value))
            {
                return guess;
            }

            if (current > value)
            {
                high = guess - 1;
                if (high < low)
                {
                    return lastLower;
                }

                if (high == low)
                {
                    return high;
                }
            }
            else
            {
                low = guess + 1;
                lastLower = guess;
            }

            if (low >= high)
            {
                return lastLower;
            }

            double endValue = items[high].Start;
            double startValue = items[low].Start;
            double step = (high - low + 1) / (endValue - startValue);
            guess = low + (int)((value - startValue) * step);
        }

        return lastLower;
    }

    public bool IsValid()
    {
        return !double.IsNaN(Start)
               && !double.IsNaN(Stop)
               && !double.IsNaN(Bid)
               && !double.IsNaN(Ask)
               && !double.IsNaN(Mid);
    }
}
