/// <summary>
/// The credentials Socks5Proxy has to offer the proxy.
/// </summary>
internal enum ClientAuthMode
{
    NONE,
    USERNAME_PASSWORD
}
