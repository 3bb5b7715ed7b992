/*
 * Opens a TCP connection through a SOCKS5 proxy. OpenTunnel connects to the configured Host and
 * Port and sends the method greeting. If the server selects username/password, it runs that
 * sub-negotiation, then calls StartProxyRelay to send a CONNECT request for the target and check
 * the reply. The constructors and public setters hold the proxy settings, which OpenTunnel reads
 * on each call before setting the shared authMode field. Any failure inside the handshake closes
 * the client and is rethrown wrapped in a ProtocolException that names the proxy's remote
 * endpoint. On success the connected Socket is returned, positioned just after the proxy's CONNECT
 * reply.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

#region SocksProxyAuthenticationMethods

internal sealed partial class Socks5Proxy : ClientConnection
{
    #region SocksProxyCommands

    /// <summary>
    /// SOCKS5 CMD byte. Only CONNECT (0x01) is defined, and StartProxyRelay always sends it.
    /// </summary>
    public enum Command
    {
        Connect = 0x01
    }

    #endregion

    #region SocksProxyAddressTypes

    /// <summary>
    /// ATYP values used in the SOCKS5 request and reply. None is not a protocol type, and when the
    /// reply parser meets any value other than IPv4, DomainName or IPv6, it reads no address bytes.
    /// </summary>
    public enum AddressType
    {
        None = 0x00,
        IPv4 = 0x01,
        DomainName = 0x03,
        IPv6 = 0x04
    }

    #endregion

    #region SocksProxyReplyCodes

    /// <summary>
    /// REP field of the SOCKS5 reply; StartProxyRelay maps each non-zero value to its own message.
    /// SUCCEEDED (0) is also compared against the status byte of the username/password reply.
    /// </summary>
    public enum ReplyCode
    {
        SUCCEEDED = 0x00,
        GENERAL_SOCKS_SERVER_FAILURE = 0x01,
        CONNECTION_NOT_ALLOWED_BY_RULESET = 0x02,
        NETWORK_UNREACHABLE = 0x03,
        HOST_UNREACHABLE = 0x04,
        CONNECTION_REFUSED = 0x05,
        TTL_EXPIRED = 0x06,
        COMMAND_NOT_SUPPORTED = 0x07,
        ADDRESS_TYPE_NOT_SUPPORTED = 0x08
    }

    #endregion

    #region Private-Field-Definitions

    #region authMode

    /// <summary>
    /// authMode
    /// </summary>
    private ClientAuthMode authMode;

    #endregion

    #endregion

    #region Constructors

    #region Socks5Proxy

    /// <summary>
    /// Socks5Proxy
    /// </summary>
    /// <param name="host"></param>
    /// <exception cref="ArgumentNullException"></exception>
    public Socks5Proxy(string host)
    {
        if (string.IsNullOrEmpty(host))
            throw new ArgumentNullException(StringTable.Lookup(1354047938));

        // Without a port argument, the standard SOCKS port 1080 is used.
        Host = host;
        Port = 1080;
    }

    #endregion

    #region Socks5Proxy

    public Socks5Proxy(string host, int port)
    {
        if (string.IsNullOrEmpty(host))
            throw new ArgumentNullException(StringTable.Lookup(1354047925));

        // Valid ports are 1 to 65535, so 0, negatives and values such as 70000 throw before any
        // property is set.
        if (port <= 0 || port > 65535)
            throw new ArgumentOutOfRangeException(
                StringTable.Lookup(1354047912),
                StringTable.Lookup(1354049067));

        Host = host;
        Port = port;
    }

    #endregion

    #region Socks5Proxy

    /// <summary>
    /// Socks5Proxy
    /// </summary>
    /// <param name="host"></param>
    /// <param name="username"></param>
    /// <param name="password"></param>
    /// <exception cref="ArgumentNullException"></exception>
    public Socks5Proxy(string host, string username, string password)
    {
        if (string.IsNullOrEmpty(host))
            throw new ArgumentNullException(StringTable.Lookup(1354047907));

        // Here the credentials must be non-empty, but the public setters can later set null or
        // empty; OpenTunnel only tests them for null.
        if (string.IsNullOrEmpty(username))
            throw new ArgumentNullException(StringTable.Lookup(1354047894));

        if (string.IsNullOrEmpty(password))
            throw new ArgumentNullException(StringTable.Lookup(1354047881));

        Host = host;
        Port = 1080;
        Username = username;
        Password = password;
    }

    #endregion

    #region Socks5Proxy

    /// <summary>
    /// Socks5Proxy
    /// </summary>
    /// <param name="host"></param>
    /// <param name="port"></param>
    /// <param name="username"></param>
    /// <param name="password"></param>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public Socks5Proxy(string host, int port, string username, string password)
    {
        if (string.IsNullOrEmpty(host))
            throw new ArgumentNullException(StringTable.Lookup(1354047868));

        if (port <= 0 || port > 65535)
            throw new ArgumentOutOfRangeException(
                StringTable.Lookup(1354047863),
                StringTable.Lookup(1354049067));

        if (string.IsNullOrEmpty(username))
            throw new ArgumentNullException(StringTable.Lookup(1354047850));

        if (string.IsNullOrEmpty(password))
            throw new ArgumentNullException(StringTable.Lookup(1354047837));

        Host = host;
        Port = port;
        Username = username;
        Password = password;
    }

    #endregion

    #endregion

    #region Socks5Proxy-Properties

    /// <summary>
    /// If Username or Password is null, OpenTunnel refuses a server that selects username/password
    /// authentication.
    /// </summary>
    public string Username { get; set; }

    public int Port { get; set; }

    public string Name => StringTable.Lookup(1354047824);

    /// <summary>
    /// Converted to whole milliseconds for the socket; the default zero TimeSpan gives 0, which a
    /// Socket treats as no timeout.
    /// </summary>
    public TimeSpan SendTimeout { get; set; }

    public TimeSpan ReceiveTimeout { get; set; }

    public string Password { get; set; }

    public string Host { get; set; }

    #endregion

    #region OpenTunnel

    /// <summary>
    /// OpenTunnel
    /// </summary>
    /// <param name="host"></param>
    /// <param name="port"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    /// <exception cref="ProtocolException"></exception>
    public Socket OpenTunnel(string host, int port)
    {
        NetworkStream networkStream = null;

        // The target host and port are checked outside the try block, so these argument exceptions
        // reach the caller unwrapped and no connection is opened.
        if (string.IsNullOrEmpty(host))
            throw new ArgumentNullException(StringTable.Lookup(1354047813));

        if (port <= 0 || port > 65535)
            throw new ArgumentOutOfRangeException(
                StringTable.Lookup(1354047800),
                StringTable.Lookup(1354049067));

        TcpClient tcpClient = null;

        try
        {
            // Host and Port have public setters, so they are checked again here; these failures
            // are then wrapped by the catch below.
            if (string.IsNullOrEmpty(Host))
                throw new ProtocolException(StringTable.Lookup(1354049428));

            if (Port <= 0 || Port > 65535)
                throw new ProtocolException(StringTable.Lookup(1354049390));

            tcpClient = new TcpClient();
            // The timeouts are set before connecting, so they cover every handshake read and write
            // that follows.
            tcpClient.Client.ReceiveTimeout = (int) ReceiveTimeout.TotalMilliseconds;
            tcpClient.Client.SendTimeout = (int) SendTimeout.TotalMilliseconds;
            tcpClient.Connect(Host, Port);
            networkStream = tcpClient.GetStream();

            // Only null counts as missing, so empty strings set through the properties still
            // select username/password mode.
            if (this.Username != null && this.Password != null)
                authMode = ClientAuthMode.USERNAME_PASSWORD;
            else
                authMode = ClientAuthMode.NONE;
            // SOCKS5 greeting: version 5, two methods, offering no-auth (0x00) and
            // username/password (0x02) whatever authMode is. authMode therefore only matters once
            // the server has picked a method.
            var initialization =
                new byte[] {0x05, 0x02, 0x00, 0x02};
            //+------------------------------------------------------------------------------------+
            //|VER | NMETHODS | METHODS                                                            |
            //+------------------------------------------------------------------------------------+
            //| 1  | 1        | 1 to 255                                                           |
            //+------------------------------------------------------------------------------------+

            networkStream.Write(initialization, 0, initialization.Length);

            var serverReply = new byte[2];
            //+------------------------------------------------------------------------------------+
            //|VER | METHOD                                                                        |
            //+------------------------------------------------------------------------------------+
            //| 1  | 1                                                                             |
            //+------------------------------------------------------------------------------------+

            networkStream.Read(serverReply, 0, serverReply.Length);
            // Byte 1 of the reply is the method the server chose; any value not matched by the two
            // cases below falls through to the CONNECT request.
            var method = (ServerAuthMethod) serverReply[1];
            switch (method)
            {
                case ServerAuthMethod.USERNAME_PASSWORD:
                    // The server asked for credentials that were not configured, so the handshake
                    // stops here.
                    if (authMode == ClientAuthMode.NONE)
                    {
                        tcpClient.Close();
                        throw new ProtocolException(StringTable.Lookup(1354051282));
                    }

                    // Sub-negotiation request: version 0x01, a one-byte length and the username,
                    // then a one-byte length and the password. For example, username "bob" starts
                    // 0x01, 0x03, then three name bytes.
                    using (var usernamePasswordAuthenticationWriter = new BinaryPacketWriter(false, false))
                    {
                        usernamePasswordAuthenticationWriter.WriteByte(0x01);
                        usernamePasswordAuthenticationWriter.WriteLongAsByte(Username.Length);
                        usernamePasswordAuthenticationWriter.WriteFixedString(Username, Username.Length);
                        usernamePasswordAuthenticationWriter.WriteLongAsByte(Password.Length);
                        usernamePasswordAuthenticationWriter.WriteFixedString(Password, Password.Length);

                        // The segment's array is handed back to the pool once written, so it must
                        // not be used after the Return call.
                        var authentication = usernamePasswordAuthenticationWriter.ToArraySegment();
                        networkStream.Write(authentication.Array, 0, authentication.Count);
                        ArrayPool<byte>.Instance().Return(authentication.Array, false);
                    }

                    // The reply is VER then STATUS, and only a status of 0 lets the handshake
                    // continue.
                    var serverAuthenticationReply = new byte[2];
                    networkStream.Read(serverAuthenticationReply, 0, serverAuthenticationReply.Length);
                    if (serverAuthenticationReply[1] != (byte) ReplyCode.SUCCEEDED)
                    {
                        tcpClient.Close();
                        throw new ProtocolException(StringTable.Lookup(1354051579));
                    }

                    break;
                case ServerAuthMethod.NO_ACCEPTABLE_METHODS:
                    tcpClient.Close();
                    throw new ProtocolException(StringTable.Lookup(1354047795));
            }

            // Sends the CONNECT request for the caller's target; once it returns, the stream
            // carries the tunnelled connection.
            StartProxyRelay(networkStream, host, port);
        }
        catch (Exception ex)
        {
            // If no remote IPEndPoint is available, the message falls back to IPAddress.Any and
            // port 0.
            var remoteEndPoint = IPAddress.Any;
            var remotePort = 0;
            var remote = tcpClient?.Client?.RemoteEndPoint as IPEndPoint;
            if (remote != null)
            {
                remoteEndPoint = remote.Address;
                remotePort = remote.Port;
            }

            tcpClient?.Close();

            // Every exception from the try block is wrapped here, including the ProtocolExceptions
            // thrown above and EndOfStreamException from ReadFully, with the original kept as the
            // inner exception.
            throw new ProtocolException(
                string.Format(
                    StringTable.Lookup(1354049325), remoteEndPoint, remotePort), ex);
        }

        // The raw connected Socket is returned, and the caller reads and writes target data on it
        // directly.
        return tcpClient.Client;
    }

    #endregion

    #region ErrorHandlingHandlerStartProxyRelay

    /// <summary>
    /// Builds and sends the SOCKS5 CONNECT request for hostname:port on the already negotiated
    /// stream. It then reads the whole reply and throws ProtocolException unless the reply code is
    /// SUCCEEDED.
    /// </summary>
    private void StartProxyRelay(NetworkStream networkStream, string hostname, int port)
    {
        using (var tcpClientStream = new BinaryPacketWriter(false, false))
        {
            // Request header: VER 5, CMD, and a reserved zero byte, followed by ATYP, the address
            // and the port.
            tcpClientStream.WriteByte(0x05);
            tcpClientStream.WriteEnumAsByte(Command.Connect);
            tcpClientStream.WriteByte(0x00);
            IPAddress address;
            // Literal IP strings are sent as raw address bytes, 4 for IPv4 and 16 for IPv6.
            // Anything else is sent as a domain name for the proxy to resolve.
            if (IPAddress.TryParse(hostname, out address))
            {
                var addressFamily = address.AddressFamily;
                switch (addressFamily)
                {
                    case AddressFamily.InterNetwork:
                        tcpClientStream.WriteEnumAsByte(AddressType.IPv4);
                        break;
                    case AddressFamily.InterNetworkV6:
                        tcpClientStream.WriteEnumAsByte(AddressType.IPv6);
                        break;
                    default:
                        throw new ProtocolException(
                            string.Concat(
                                StringTable.Lookup(1354048358),
                                hostname,
                                StringTable.Lookup(1354048333),
                                Enum.GetName(typeof(AddressFamily), address.AddressFamily),
                                StringTable.Lookup(1354051462)));
                }

                tcpClientStream.WriteBytes(address.GetAddressBytes());
            }
            else
            {
                tcpClientStream.WriteEnumAsByte(AddressType.DomainName);
                // The domain form is a length byte followed by the name. ASCII gives one byte per
                // char, so the length matches the bytes written; for example, "example.org" sends
                // 11, then 11 bytes.
                tcpClientStream.WriteLongAsByte(hostname.Length);
                tcpClientStream.WriteBytes(Encoding.ASCII.GetBytes(hostname));
            }

            // The (short) cast keeps the low 16 bits, so ports above 32767 keep their bit pattern:
            // 50000 becomes -15536, still 0xC350. HostToNetworkOrder reorders it for the
            // protocol's big-endian port field.
            tcpClientStream.WriteInt16(IPAddress.HostToNetworkOrder((short) port));
            var cleint = tcpClientStream.ToArraySegment();
            networkStream.Write(cleint.Array, 0, cleint.Count);
            ArrayPool<byte>.Instance().Return(cleint.Array, false);
        }

        // Exactly the reply is read, so tunnelled data behind it stays in the stream; only the
        // reply code in byte 1 is used, and the bound address that follows is ignored.
        var socksProxyResponse = new byte[262];
        // The fixed part of the reply is VER, REP, RSV and ATYP, and ATYP decides how many
        // bound-address bytes follow. The 262-byte buffer holds the longest reply: 4 header bytes,
        // a length byte, a 255-byte domain and 2 port bytes.
        ReadFully(networkStream, socksProxyResponse, 0, 4);
        // The -2 default makes the final read zero bytes when ATYP is unrecognized, since -2 + 2 =
        // 0.
        var boundAddressLength = -2;
        switch ((AddressType) socksProxyResponse[3])
        {
            case AddressType.IPv4:
                boundAddressLength = 4;
                break;
            case AddressType.IPv6:
                boundAddressLength = 16;
                break;
            case AddressType.DomainName:
                ReadFully(networkStream, socksProxyResponse, 4, 1);
                boundAddressLength = socksProxyResponse[4];
                break;
        }

        // Reads the address plus the 2-byte port starting at offset 5. That is 6 bytes for IPv4,
        // 18 for IPv6, and 257 for a 255-byte domain, which ends exactly at index 261.
        ReadFully(networkStream, socksProxyResponse, 5, boundAddressLength + 2);
        var response = (ReplyCode) socksProxyResponse[1];

        // Response will be SUCCEEDED if proxy worked
        // So all we care about is unsuccessful replies
        if (response != ReplyCode.SUCCEEDED)
        {
            string str;
            // Each known failure code gets its own message. An undefined code goes into a generic
            // message, where the enum prints as its number.
            switch (response)
            {
                case ReplyCode.GENERAL_SOCKS_SERVER_FAILURE:
                    str = StringTable.Lookup(1354051360);
                    break;
                case ReplyCode.CONNECTION_NOT_ALLOWED_BY_RULESET:
                    str = StringTable.Lookup(1354050803);
                    break;
                case ReplyCode.NETWORK_UNREACHABLE:
                    str = StringTable.Lookup(1354050733);
                    break;
                case ReplyCode.HOST_UNREACHABLE:
                    str = StringTable.Lookup(1354050703);
                    break;
                case ReplyCode.CONNECTION_REFUSED:
                    str = StringTable.Lookup(1354050670);
                    break;
                case ReplyCode.TTL_EXPIRED:
                    str = StringTable.Lookup(1354050613);
                    break;
                case ReplyCode.COMMAND_NOT_SUPPORTED:
                    str = StringTable.Lookup(1354050574);
                    break;
                case ReplyCode.ADDRESS_TYPE_NOT_SUPPORTED:
                    str = StringTable.Lookup(1354050997);
                    break;
                default:
                    str = string.Format(
                        StringTable.Lookup(1354047513),
                        response);
                    break;
            }

            var serviceAuthentication = str;

            // The message combines the reason with the target hostname and port, and OpenTunnel
            // wraps this exception again.
            throw new ProtocolException(string.Format(
                StringTable.Lookup(1354047490), serviceAuthentication,
                hostname, port));
        }
    }

    /// <summary>
    /// Loops until exactly count bytes are stored from offset, since one Read may return fewer. A
    /// return of 0 means the proxy closed the stream, and the handshake ends with
    /// EndOfStreamException.
    /// </summary>
    private static void ReadFully(NetworkStream networkStream, byte[] buffer, int offset, int count)
    {
        while (count > 0)
        {
            var read = networkStream.Read(buffer, offset, count);
            if (read <= 0)
                throw new EndOfStreamException();
            offset += read;
            count -= read;
        }
    }

    #endregion
}

#endregion
