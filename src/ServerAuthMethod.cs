/// <summary>
/// The authentication method a SOCKS 5 proxy picks in its reply to the greeting (RFC 1928).
/// </summary>
internal enum ServerAuthMethod : byte
{
    NO_AUTHENTICATION = 0x00,
    USERNAME_PASSWORD = 0x02,
    NO_ACCEPTABLE_METHODS = 0xFF
}
