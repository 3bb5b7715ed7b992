/// <summary>
/// A public-key block engine: it takes up to KeySize() bytes a block and gives IvSize() bytes.
/// </summary>
internal interface ICipher
{
    int KeySize();

    int IvSize();

    int Encrypt(byte[] input, int inputOffset, int length, byte[] output, int outputOffset);
}
