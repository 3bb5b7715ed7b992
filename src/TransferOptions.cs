/// <summary>
/// Whether Binning.Histogram counts values lying on the outermost steps.
/// </summary>
internal enum TransferOptions
{
    ExcludeOuterSteps,
    IncludeOuterSteps
}
