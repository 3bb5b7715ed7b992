/// <summary>
/// Wraps a stream so that it reads through a public-key cipher whose modulus is assembled at run
/// time from two parts. The first part is given as raw bytes and the second as a Base64 string.
/// </summary>
internal static class StreamDecryptor {
    private static readonly BigNumber PublicExponent = BigNumber.ValueOf(65537ul);
    private static readonly HandlerCache SharedCache = new HandlerCache();
    public static System.IO.Stream DecryptStream(System.IO.Stream input, byte[] modulusPrefix, string modulusSuffix) {
        byte[] suffixBytes = System.Convert.FromBase64String(modulusSuffix);
        // The modulus bytes are the prefix followed directly by the decoded suffix.
        byte[] modulusBytes = new byte[modulusPrefix.Length + suffixBytes.Length];
        System.Buffer.BlockCopy(modulusPrefix, 0, modulusBytes, 0, modulusPrefix.Length);
        System.Buffer.BlockCopy(suffixBytes, 0, modulusBytes, modulusPrefix.Length, suffixBytes.Length);
        BufferedReader cipher;
        // The leading 1 makes the assembled bytes a positive number.
        BigNumber modulus = new BigNumber(1, modulusBytes);
        FlaggedPair key = new FlaggedPair(false, modulus, PublicExponent);
        cipher = new BufferedReader(new SubscriptionScope(false, key, false));
        RenderSettings settings = new RenderSettings();
        // The read settings are sized to the cipher's block size.
        settings.SetMaxChannel(cipher.GetBlockSize());
        RenderSettings readSettings = settings;
        return new CryptoReadStream(new CipherStreamSource(input, cipher), readSettings, SharedCache, false);
    }
}
