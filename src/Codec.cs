using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The session keys of the login protocol, one per protocol version: the first 16 bytes of the
/// SHA-256 of the version's name. The handshake's blocks, sent in the clear, then make each
/// connection's keystreams its own (DataSink).
/// </summary>
internal sealed class Codec
{
    public byte[] GetKey(int version)
    {
        using (SHA256 sha = SHA256.Create())
        {
            byte[] hash = sha.ComputeHash(Encoding.ASCII.GetBytes("login protocol " + version));
            byte[] key = new byte[16];
            System.Array.Copy(hash, key, 16);
            return key;
        }
    }
}
