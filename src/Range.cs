/*
 * Describes a span from start to end with an amount, a slot count and an anchor color. A height is
 * derived as amount divided by span, and Intersects tests a point against the box lying within the
 * span on x and between 0 and that height on y. It accepts either x order and either sign of the
 * height. ToCode and ToString render the fields through lookup format strings.
 */
using System;

internal sealed class Range : IColorText {

    private double start;
    private double end;
    private double amount;
    private int slots;
    private ArgbColor anchor;

    public Range(double start, double end, double amount, int slots) : this(start, end, amount, slots, NamedColors.NearTransparentBlack) {
    }

    public Range(double start, double end, double amount, int slots, ArgbColor anchor) {
        SetStart(start);
        SetEnd(end);
        SetAmount(amount);
        SetSlots(slots);
        SetAnchor(anchor);
    }

    public double GetStart() {
        return start;
    }

    public void SetStart(double value) {
        start = value;
    }

    public double GetEnd() {
        return end;
    }

    public void SetEnd(double value) {
        end = value;
    }

    public double GetAmount() {
        return amount;
    }

    public void SetAmount(double value) {
        amount = value;
    }

    /// <summary>
    /// Start plus half the span: start 2 and end 6 give 4, and a reversed range from 6 to 2 also
    /// gives 4.
    /// </summary>
    public double GetMidpoint() {
        double first = GetStart();
        double last = GetEnd();
        return first + (last - GetStart()) / 2d;
    }

    public int GetSlots() {
        return slots;
    }

    public void SetSlots(int value) {
        slots = value;
    }

    public ArgbColor GetAnchor() {
        return anchor;
    }

    public void SetAnchor(ArgbColor value) {
        anchor = value;
    }

    public double GetSpan() {
        return GetEnd() - GetStart();
    }

    /// <summary>
    /// Amount over span: an amount of 10 over 2 to 6 gives 2.5; a zero span gives an infinite
    /// result or NaN under double division rather than throwing.
    /// </summary>
    public double GetRatio() {
        return GetAmount() / GetSpan();
    }

    public double GetScaledRatio() {
        return GetRatio();
    }

    public bool Intersects(DoublePoint point) {
        // A negative ratio puts the y band below zero: with start 0, end 4 and amount -8 the ratio
        // is -2, so (1, -1) is inside and (1, 1) is not.
        if (GetRatio() < 0d) {
            if (point.GetX() <= GetEnd() && point.GetX() >= GetStart() && point.GetY() >= GetRatio() && point.GetY() <= 0d) {
                return true;
            }
            if (point.GetX() <= GetStart() && point.GetX() >= GetEnd() && point.GetY() >= GetRatio()) {
                return point.GetY() <= 0d;
            }
            return false;
        }
        return point.GetX() <= GetEnd() && point.GetX() >= GetStart() && point.GetY() <= GetRatio() && point.GetY() >= 0d
            || point.GetX() <= GetStart() && point.GetX() >= GetEnd() && point.GetY() <= GetRatio() && point.GetY() >= 0d;
    }

    public string ToCode() {
        // The anchor argument is emitted only when IsWhite reports false, which also selects the
        // longer of the two lookup format strings.
        if (!GetAnchor().IsWhite()) {
            return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1353978449), new object[] {
                GetStart(),
                GetEnd(),
                GetAmount(),
                GetSlots(),
                GetAnchor()
            });
        }
        return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1354102868), new object[] {
            GetStart(),
            GetEnd(),
            GetAmount(),
            GetSlots()
        });
    }

    public override string ToString() {
        object[] values = {
            GetStart(),
            GetEnd(),
            GetAmount(),
            GetSlots()
        };
        return string.Format(StringTable.Lookup(1353978854), values);
    }
}
