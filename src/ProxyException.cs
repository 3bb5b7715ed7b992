using System;

/// <summary>
/// Base of ProxyFailureException. Smallest form: the members ProxyFailureException calls.
/// </summary>
[Serializable]
internal class ProxyException : Exception
{
    public ProxyException(string message) : base(message)
    {
    }

    public ProxyException(string message, Exception inner) : base(message, inner)
    {
    }
}
