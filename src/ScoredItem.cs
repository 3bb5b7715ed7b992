/*
 * Stores a weight, an offset and a Document2 target on a LabeledItem as plain get/set state, and
 * when processed passes itself to the context's WriteScoredItem.
 */
#pragma warning disable CS1591

internal sealed class ScoredItem : LabeledItem
{
    private double weight;
    private Document2 target;
    private double offset;

    public double GetWeight()
    {
        return weight;
    }

    public void SetWeight(double value)
    {
        weight = value;
    }

    public Document2 GetTarget()
    {
        return target;
    }

    public void SetTarget(Document2 value)
    {
        target = value;
    }

    public double GetOffset()
    {
        return offset;
    }

    public void SetOffset(double value)
    {
        offset = value;
    }

    public override void ProcessSelf(Context3 bC)
    {
        bC.WriteScoredItem(this);
    }
}
