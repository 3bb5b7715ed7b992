/// <summary>
/// Event data carrying a colour source.
/// </summary>
internal sealed class ProviderHolder : ChartEventArgs
{
    private ColorSource _provider;

    /// <summary>
    /// Returns whatever was last set, or null if nothing has been set.
    /// </summary>
    public ColorSource Provider()
    {
        return _provider;
    }

    public void SetProvider(ColorSource provider)
    {
        _provider = provider;
    }
}
