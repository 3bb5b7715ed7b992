using System.Net.Sockets;

/// <summary>
/// A way to reach the server other than a plain socket (Socks5Proxy): it opens the socket that
/// Connection then uses.
/// </summary>
internal interface ClientConnection
{
    Socket OpenTunnel(string host, int port);
}
