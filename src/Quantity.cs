/// <summary>
/// A column item with an error amount, drawn as a bar from value - amount to value + amount.
/// </summary>
internal sealed class Quantity : ChartSeries6
{
    private double amount;

    public Quantity(double value, double amount, int categoryIndex = -1)
        : base(value, categoryIndex)
    {
        SetAmount(amount);
    }

    public double GetAmount()
    {
        return amount;
    }

    public void SetAmount(double value)
    {
        amount = value;
    }
}
