/*
 * A serializable ProxyException that also carries the host, port and numeric code of a failed
 * proxy operation, set once in the constructor and exposed read-only.
 */
using System;

[Serializable]
internal sealed class ProxyFailureException : ProxyException
{
    private readonly int code;
    private readonly int port;
    private readonly string host;
    internal ProxyFailureException(string message, Exception inner, string host, int port, int code) : base(message, inner)
    {
        this.host = host;
        this.port = port;
        this.code = code;
    }

    public int Code => code;
    public int Port => port;
    public string Host => host;
}
