using System.IO;

/// <summary>
/// Hands out the MemoryStreams that the packet writers and readers fill; each call gives a new,
/// empty stream that the caller disposes.
/// </summary>
internal sealed class MemoryStreamFactory
{
    private static readonly MemoryStreamFactory instance = new MemoryStreamFactory();

    public static MemoryStreamFactory GetInstance()
    {
        return instance;
    }

    public MemoryStream GetStream()
    {
        return new MemoryStream();
    }
}
