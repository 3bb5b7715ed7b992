/// <summary>
/// A Huffman code: the root pair of the code tree and the number of symbols it can hold.
/// </summary>
internal sealed class HuffmanTree
{
    private readonly Pair root;
    private readonly int symbolLimit;

    public HuffmanTree(Pair root, int symbolLimit)
    {
        this.root = root;
        this.symbolLimit = symbolLimit;
    }

    public Pair Root()
    {
        return root;
    }
}
