/// <summary>
/// Node of a Huffman code tree: a Pair of nodes, or a HuffmanLeaf holding a symbol.
/// </summary>
internal abstract class Criterion
{
}
