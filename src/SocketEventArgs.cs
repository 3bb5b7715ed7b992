using System;
using System.Net.Sockets;

internal sealed class SocketEventArgs : EventArgs
{
    private readonly Socket _clientSocket;

    public SocketEventArgs(Socket camClientSocket)
    {
        // A null socket throws here, so GetSocket cannot return null.
        _clientSocket = camClientSocket ?? throw new ArgumentNullException(nameof(camClientSocket), StringTable.Lookup(1354052700));
    }

    public Socket GetSocket() => _clientSocket;
}
