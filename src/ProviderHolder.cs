/// <summary>
/// Event data carrying a colour source.
/// </summary>
internal sealed class ProviderHolder : ChartEventArgs
{
    private ChartKey _provider;

    /// <summary>
    /// Returns whatever was last set, or null if nothing has been set.
    /// </summary>
    public ChartKey Provider()
    {
        return _provider;
    }

    public void SetProvider(ChartKey provider)
    {
        _provider = provider;
    }
}
