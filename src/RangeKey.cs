/// <summary>
/// Immutable key combining a mouse button held as end, modifier keys held as start, and an integer
/// step that defaults to 1. The setters are private, so all three values are fixed in the
/// constructor. Two keys are equal only when all three match, and comparing against null or another
/// EquatableBase type gives false.
/// </summary>
internal sealed class RangeKey : EquatableBase
{
    private ChartModifierKeys start;
    private ChartMouseButton end;
    private int step;

    public RangeKey(ChartMouseButton end, ChartModifierKeys start = default(ChartModifierKeys), int step = 1)
    {
        this.SetEnd(end);
        this.SetStart(start);
        this.SetStep(step);
    }

    public ChartModifierKeys GetStart()
    {
        return this.start;
    }

    private void SetStart(ChartModifierKeys value)
    {
        this.start = value;
    }

    public ChartMouseButton GetEnd()
    {
        return this.end;
    }

    private void SetEnd(ChartMouseButton value)
    {
        this.end = value;
    }

    public int GetStep()
    {
        return this.step;
    }

    private void SetStep(int value)
    {
        this.step = value;
    }

    public override bool Equals(EquatableBase other)
    {
        RangeKey key = other as RangeKey;
        if (key == null)
        {
            return false;
        }
        return key.GetStart() == this.GetStart() && key.GetEnd() == this.GetEnd() && key.GetStep() == this.GetStep();
    }
}
