using System;
using System.Net.Sockets;

// The smallest form of SocketErrorEventArgs while src/Designer.cs, which holds the class, is left
// out of the build, so that SocketConnection compiles. It goes when that file comes in.
internal sealed class SocketErrorEventArgs : EventArgs
{
    private readonly SocketError _socketError;

    public SocketErrorEventArgs(SocketError socketError)
    {
        _socketError = socketError;
    }
}
