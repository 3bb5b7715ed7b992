/// <summary>
/// Holds three references, each with a getter and a setter. The primary service's setter is
/// protected, which in this sealed class makes it callable only from inside the class. GetItemCount
/// returns the fallback provider's Position when one is set, otherwise the primary service's
/// binding index.
/// </summary>
internal sealed class ServiceHost
{
    private ParameterBinding _primaryService;
    private ClassMapBase _secondaryService;
    private ParameterBuilder _fallbackProvider;

    public ParameterBinding GetPrimaryService()
    {
        return _primaryService;
    }

    protected void SetPrimaryService(ParameterBinding primaryService)
    {
        _primaryService = primaryService;
    }

    public ClassMapBase GetSecondaryService()
    {
        return _secondaryService;
    }

    public void SetSecondaryService(ClassMapBase secondaryService)
    {
        _secondaryService = secondaryService;
    }

    public ParameterBuilder GetFallbackProvider()
    {
        return _fallbackProvider;
    }

    public void SetFallbackProvider(ParameterBuilder fallbackProvider)
    {
        _fallbackProvider = fallbackProvider;
    }

    internal int GetItemCount()
    {
        var provider = GetFallbackProvider();
        if (provider != null)
            return provider.Position();

        // With no fallback provider, a primary service must already be set, because it is
        // dereferenced here.
        return GetPrimaryService().GetBindingIndex();
    }
}
