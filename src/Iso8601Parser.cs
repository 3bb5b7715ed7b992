/*
 * Checks and splits a date-time of the exact form yyyy-MM-ddThh:mm:ss, with an optional fraction
 * and an optional zone, read from a slice of a char array. Matches records the array and the end
 * index, then runs the date, time and zone steps in order. Each step writes its parts into the
 * public fields, which hold the result after a true return and may be partly filled after a false
 * one. The zone may be missing, in which case the text matches and Zone keeps its previous value.
 */
using System;

internal struct Iso8601Parser
{
    public int Year;
    public int Month;
    public int Day;
    public int Hour;
    public int Minute;
    public int Second;
    public int Fraction;
    public int OffsetHours;
    public int OffsetMinutes;
    public ZoneKind Zone;

    /// <summary>
    /// Shared by every helper: each read is checked against _end, so nothing past the slice is ever
    /// read.
    /// </summary>
    private char[] _text;
    private int _end;

    private static readonly int[] Power10;
    private static readonly int YearLength;
    private static readonly int MonthOffset;
    private static readonly int SecondDashOffset;
    private static readonly int DayOffset;
    private static readonly int DateLength;
    private static readonly int TimeOffset;
    private static readonly int HourLength;
    private static readonly int MinuteOffset;
    private static readonly int SecondColonOffset;
    private static readonly int SecondOffset;
    private static readonly int TimeLength;
    private static readonly int ZoneHourOffset;
    private static readonly int ZoneHourLength;

    static Iso8601Parser()
    {
        // Positions within yyyy-MM-ddThh:mm:ss and +hh, and the scale of a fraction of 1 to 6 digits.
        Power10 = new[] { 1, 10, 100, 1000, 10000, 100000, 1000000 };
        YearLength = 4;
        MonthOffset = 5;
        SecondDashOffset = 7;
        DayOffset = 8;
        DateLength = 10;
        TimeOffset = 11;
        HourLength = 2;
        MinuteOffset = 3;
        SecondColonOffset = 5;
        SecondOffset = 6;
        TimeLength = 8;
        ZoneHourOffset = 1;
        ZoneHourLength = 3;
    }

    public bool Matches(char[] text, int startIndex, int length)
    {
        _text = text;
        _end = startIndex + length;

        if (ParseDate(startIndex))
        {
            if (ParseChar(DateLength + startIndex, 'T') && ParseTimeAndZone(TimeOffset + startIndex))
            {
                return true;
            }
        }

        return false;
    }

    private bool ParseDate(int start)
    {
        if (!Parse4Digit(start, out Year))
        {
            return false;
        }

        // Year must be at least 1 and the day must exist in that month. For example, 2023-02-29
        // fails because February 2023 has 28 days.
        if (1 <= Year
            && ParseChar(start + YearLength, '-')
            && Parse2Digit(start + MonthOffset, out Month)
            && 1 <= Month
            && Month <= 12
            && ParseChar(start + SecondDashOffset, '-')
            && Parse2Digit(start + DayOffset, out Day)
            && 1 <= Day)
        {
            return Day <= DateTime.DaysInMonth(Year, Month);
        }

        return false;
    }

    private bool ParseTimeAndZone(int start)
    {
        if (!ParseTime(ref start))
        {
            return false;
        }

        return ParseZone(start);
    }

    private bool ParseTime(ref int start)
    {
        // Hour 24 is accepted only as 24:00:00. Minutes and seconds must each be below 60.
        if (!Parse2Digit(start, out Hour)
            || Hour > 24
            || !ParseChar(start + HourLength, ':')
            || !Parse2Digit(start + MinuteOffset, out Minute)
            || Minute >= 60
            || !ParseChar(start + SecondColonOffset, ':')
            || !Parse2Digit(start + SecondOffset, out Second)
            || Second >= 60
            || Hour == 24 && (Minute != 0 || Second != 0))
        {
            return false;
        }

        start += TimeLength;
        // Reads up to seven fraction digits and scales the result to seven places. For example,
        // ".5" gives 5 × 10^6 = 5000000 and ".1234567" stays 1234567. A dot with no digit after it
        // fails.
        if (ParseChar(start, '.'))
        {
            Fraction = 0;
            int digits = 0;

            while (++start < _end && digits < 7)
            {
                int digit = _text[start] - '0';
                if (digit < 0 || digit > 9)
                {
                    break;
                }

                Fraction = Fraction * 10 + digit;
                digits++;
            }

            if (digits < 7)
            {
                if (digits == 0)
                {
                    return false;
                }

                Fraction *= Power10[7 - digits];
            }

            // 24:00:00 may not carry a non-zero fraction.
            if (Hour == 24 && Fraction != 0)
            {
                return false;
            }
        }

        return true;
    }

    private bool ParseZone(int start)
    {
        if (start < _end)
        {
            char ch = _text[start];
            // Z or z marks UTC. Otherwise a sign followed by two hour digits sets the direction,
            // and an optional colon and two minute digits may follow. For example, "+05:30"
            // advances 3, 1 and 2 characters and gives EastOfUtc, 5 and 30. "+0530" is also
            // accepted.
            if (ch == 'Z' || ch == 'z')
            {
                Zone = ZoneKind.Utc;
                start++;
            }
            else
            {
                if (start + 2 < _end && Parse2Digit(start + ZoneHourOffset, out OffsetHours) && OffsetHours <= 99)
                {
                    if (ch == '+')
                    {
                        Zone = ZoneKind.EastOfUtc;
                        start += ZoneHourLength;
                    }
                    else if (ch == '-')
                    {
                        Zone = ZoneKind.WestOfUtc;
                        start += ZoneHourLength;
                    }
                }

                if (start < _end)
                {
                    if (ParseChar(start, ':'))
                    {
                        start++;

                        if (start + 1 < _end && Parse2Digit(start, out OffsetMinutes) && OffsetMinutes <= 99)
                        {
                            start += 2;
                        }
                    }
                    else if (start + 1 < _end && Parse2Digit(start, out OffsetMinutes) && OffsetMinutes <= 99)
                    {
                        start += 2;
                    }
                }
            }
        }

        // The whole slice must be used. A partial offset such as "+05:3" leaves start short of the
        // end and fails.
        return start == _end;
    }

    /// <summary>
    /// Subtracting '0' places any non-digit outside 0 to 9, so one range check covers each
    /// character. For example, "2024" gives ((2×10+0)×10+2)×10+4 = 2024. On failure num is 0.
    /// </summary>
    private bool Parse4Digit(int start, out int num)
    {
        if (start + 3 < _end)
        {
            int digit1 = _text[start] - '0';
            int digit2 = _text[start + 1] - '0';
            int digit3 = _text[start + 2] - '0';
            int digit4 = _text[start + 3] - '0';
            if (0 <= digit1 && digit1 < 10
                && 0 <= digit2 && digit2 < 10
                && 0 <= digit3 && digit3 < 10
                && 0 <= digit4 && digit4 < 10)
            {
                num = ((digit1 * 10 + digit2) * 10 + digit3) * 10 + digit4;
                return true;
            }
        }

        num = 0;
        return false;
    }

    private bool Parse2Digit(int start, out int num)
    {
        if (start + 1 < _end)
        {
            int digit1 = _text[start] - '0';
            int digit2 = _text[start + 1] - '0';
            if (0 <= digit1 && digit1 < 10
                && 0 <= digit2 && digit2 < 10)
            {
                num = digit1 * 10 + digit2;
                return true;
            }
        }

        num = 0;
        return false;
    }

    private bool ParseChar(int start, char ch)
    {
        return start < _end && _text[start] == ch;
    }
}
