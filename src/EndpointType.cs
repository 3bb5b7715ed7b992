/// <summary>
/// What Binning.Histogram does with a value outside the steps: throw, leave it out, or count it in
/// the total but in no bin.
/// </summary>
internal enum EndpointType
{
    Throw,
    Ignore,
    CountInTotal
}
