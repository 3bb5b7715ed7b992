/// <summary>
/// Computes the 32-bit FNV-1a hash of a string by XORing in each UTF-16 char and then multiplying
/// by the FNV prime; null hashes to 0.
/// </summary>
internal sealed class Fnv1aHasher
{
    internal static uint ComputeHash(string text)
    {
        var hash = 0u;
        if (text != null)
        {
            hash = 2166136261u;
            var index = 0;
            while (index < text.Length)
            {
                hash = (text[index] ^ hash) * 16777619u;
                index++;
            }
        }

        return hash;
    }
}
