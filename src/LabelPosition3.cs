/// <summary>
/// How a candle chart draws its volume bars: not at all, as one bar, as buy and sell stacked, or as
/// buy above and sell below the baseline.
/// </summary>
internal enum LabelPosition3
{
    None,
    Combined,
    Stacked,
    PositiveNegative
}
