/// <summary>
/// Which bin a value lying on a step goes to in Binning.Histogram: the one that starts there
/// (Left) or the one that ends there (Right).
/// </summary>
internal enum EndpointDirection
{
    Left,
    Right
}
