using System;
using System.IO;
using iSpindel_CalroVan;

// Decompressor for DEFLATE (RFC 1951), which is based on Huffman coding plus LZ77.
internal sealed class Inflater : IDisposable
{
    private static readonly HuffmanTree fixedLiteralLengthCode, fixedDistanceCode;
    static Inflater()
    {
        // Code lengths for the fixed literal/length code of block type 1: symbols 0-143 get 8
        // bits, 144-255 get 9, 256-279 get 7 and 280-287 get 8.
        var litLenLen = new int[288];
        ArrayUtil.Fill(litLenLen, 0, 144, 8);
        ArrayUtil.Fill(litLenLen, 144, 256, 9);
        ArrayUtil.Fill(litLenLen, 256, 280, 7);
        ArrayUtil.Fill(litLenLen, 280, 288, 8);
        fixedLiteralLengthCode = new LeafDepths(litLenLen).BuildTree();
        var distLen = new int[32];
        // The fixed distance code gives all 32 symbols 5 bits, though only 0-29 ever decode to a
        // distance.
        ArrayUtil.Fill(distLen, 0, 32, 5);
        fixedDistanceCode = new LeafDepths(distLen).BuildTree();
    }
    private readonly OutputWindow window;
    private readonly InputBuffer input;
    private readonly BinaryWriter writer;
    private readonly MemoryStream output;
    private bool disposed;
    /// <summary>
    /// All decompression runs inside the constructor, so a finished instance only holds the output;
    /// a malformed stream throws before any instance is returned.
    /// </summary>
    private Inflater(InputBuffer inp)
    {
        input = inp;
        output = new MemoryStream();
        writer = new BinaryWriter(output);
        // The window is 32 KiB because back-references reach at most 32768 bytes behind the
        // current position.
        window = new OutputWindow(32 * 1024);

        bool isFinal;
        do
        {
            // Read the block header fields
            isFinal = input.ReadRequiredBit() == 1;
            // Multi-bit fields are read least significant bit first, so ReadInt assembles bit i at
            // position i.
            int type = ReadInt(2);
            switch (type)
            {
                case 0:
                    ReadStoredBlock();
                    break;
                case 1:
                case 2:
                    // Type 1 uses the prebuilt fixed codes and type 2 reads its codes from the
                    // stream; both then decode the same way.
                    HuffmanTree litLenCode, distCode;
                    if (type == 1)
                    {
                        litLenCode = fixedLiteralLengthCode;
                        distCode = fixedDistanceCode;
                    }
                    else
                    {
                        var codes = ReadDynamicCodes();
                        litLenCode = codes[0];
                        distCode = codes[1];
                    }
                    DecodeHuffmanBlock(litLenCode, distCode);
                    break;
                case 3:
                    throw new FormatException("Reserved block type");
            }
        } while (!isFinal);
    }
    // Reads and decompresses an entire DEFLATE input stream.
    // Returns a new array containing the entire decompressed data (possibly empty).
    public static byte[] Inflate(Stream inp)
    {
        
        return new Inflater(new BitReader(inp)).output.ToArray();
    }
    public static byte[] Inflate(InputBuffer inp)
    {
        return new Inflater(inp).output.ToArray();
    }
    public static byte[] Inflate(byte[] input)
    {
        return Inflate(new MemoryStream(input));
    }

    // Releases any resources used by this decompressor.
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    // Computes the next two Huffman coding tables from the data stream. Handles fields
    // HLIT, HDIST, HCLEN, and code length code lengths (3 bits each).
    private HuffmanTree[] ReadDynamicCodes()
    {
        // Get the number of code lengths for each table
        int numLitLenCodes = ReadInt(5) + 257;  // Number of literal/length codes, in the range [257, 288]
        // The counts come from 5-bit fields, so HLIT 0-31 gives 257-288 and HDIST 0-31 gives 1-32.
        int numDistCodes = ReadInt(5) + 1;  // Number of distance codes, in the range [1, 32]

        // Read the code length codes
        int numCodeLenCodes = ReadInt(4) + 4;  // At least 4, fill in the rest as 0
        int[] codeLenCodeLen = new int[19];
        // Code length code lengths arrive in the fixed order 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11,
        // 4, 12, 3, 13, 2, 14, 1, 15. The first four are always present and entries that are not
        // read stay 0.
        codeLenCodeLen[16] = ReadInt(3);
        codeLenCodeLen[17] = ReadInt(3);
        codeLenCodeLen[18] = ReadInt(3);
        codeLenCodeLen[0] = ReadInt(3);
        for (int i = 0; i < numCodeLenCodes - 4; i++)
        {
            // This loop walks the rest of that order by alternating upward from 8 and downward
            // from 7. For example i=0 sets 8, i=1 sets 7, i=2 sets 9 and i=3 sets 6.
            if (i % 2 == 0)
                codeLenCodeLen[8 + i / 2] = ReadInt(3);
            else
                codeLenCodeLen[7 - i / 2] = ReadInt(3);
        }
        HuffmanTree codeLenCode = new LeafDepths(codeLenCodeLen).BuildTree();

        // Read the main code lengths and handle runs
        int[] codeLens = new int[numLitLenCodes + numDistCodes];
        // The value -1 means no length has been seen yet, so symbol 16 (repeat previous) is
        // rejected at the very start.
        int prevCodeLen = -1;
        int runVal = 0;
        for (int i = 0; i < codeLens.Length; i++)
        {
            if (runVal > 0)
            {
                codeLens[i] = prevCodeLen;
                runVal--;
                continue;
            }
            int sym = DecodeSymbol(codeLenCode);
            if (sym < 16)
            {
                codeLens[i] = sym;
                prevCodeLen = sym;
            }
            else if (sym == 16)
            {
                if (prevCodeLen == -1)
                    throw new FormatException("No code length value to copy");
                runVal = ReadInt(2) + 3;
                // Stepping i back lets the run branch at the top of the loop fill the current
                // slot, so a run fills runVal slots beginning here.
                i--;
            }
            else if (sym == 17)
            {
                prevCodeLen = 0;
                runVal = ReadInt(3) + 3;
                i--;
            }
            else if (sym == 18)
            {
                prevCodeLen = 0;
                // Symbol 18 covers runs of 11-138 zeros, picking up where symbol 17 stops at 3-10.
                runVal = ReadInt(7) + 11;
                i--;
            }
            else
                throw new Exception();
        }

        // 创建霍夫曼码树
        if (runVal > 0)
            throw new FormatException("Run exceeds number of codes");
        // Literal/length and distance lengths come as one combined sequence, so a run may cross
        // from one table into the other; the sequence is split only after decoding.
        HuffmanTree litLenCode = new LeafDepths(ArrayUtil.Resize(codeLens, numLitLenCodes)).BuildTree();

        int[] distCodeLen = ArrayUtil.Slice(codeLens, numLitLenCodes, codeLens.Length);
        HuffmanTree distCode;
        // A single distance length of 0 means the block uses literals only. A null code is
        // allowed, and a length symbol in such a block fails later in DecodeHuffmanBlock.
        if (distCodeLen.Length == 1 && distCodeLen[0] == 0)
            distCode = null;
        else
        {
            distCode = new LeafDepths(distCodeLen).BuildTree();
        }
        return new HuffmanTree[] { litLenCode, distCode };
    }

    // Copies an uncompressed block after aligning the input to the next byte boundary.
    private void ReadStoredBlock()
    {
        // Stored blocks start on a byte boundary, so the leftover bits of the current byte are
        // dropped.
        while (input.BitOffset() != 0)
            input.ReadBit();
        int len = ReadInt(16);
        int nlen = ReadInt(16);
        // NLEN must be the one's complement of LEN, so a LEN of 5 needs an NLEN of 0xFFFA.
        if ((len ^ 0xFFFF) != nlen)
            throw new FormatException(StringTable.Lookup(1354103865));
        for (int i = 0; i < len; i++)
        {
            int b = input.ReadNextByte();
            if (b == -1)
                throw new Exception(StringTable.Lookup(1354103820));
            writer.Write((byte)b);
            // Stored bytes also go into the window, because later blocks may refer back into them.
            window.Put(b);
        }
    }

    // Decodes and copies bytes to the output based on the given Huffman coding tables,
    // until the end-of-block symbol is encountered.
    // @param litLenCode the code table used to decode literal and length symbols
    // @param distCode the code table used to decode distance symbols
    private void DecodeHuffmanBlock(HuffmanTree litLenCode, HuffmanTree distCode)
    {
        if (litLenCode == null)
            throw new InvalidOperationException();
        while (true)
        {
            int sym = DecodeSymbol(litLenCode);
            if (sym == 256)  // End of block
                break;

            if (sym < 256)  // Literal byte
            {
                writer.Write((byte)sym);
                window.Put(sym);
            }
            else  // Length and distance for copying
            {
                int run = DecodeRunLength(sym);
                if (distCode == null)
                    throw new FormatException("Length symbol encountered with empty distance code");
                int distSym = DecodeSymbol(distCode);
                int dist = DecodeDistance(distSym);
                // The copy goes through the window so that runs longer than the distance work. A
                // distance of 1 with a run of 5 repeats the last byte five times.
                window.CopyFromHistory(dist, run, writer);
            }
        }
    }
    // Reads the next symbol using the given code and performs error checks.
    // @param code the code
    // @return the next symbol, which is at least 0
    private int DecodeSymbol(HuffmanTree code)
    {
        var node = code.Root();
        while (true)
        {
            Criterion temp;
            int bit = input.ReadRequiredBit();
            if (bit == 0)
                temp = node.First();
            else if (bit == 1)
                temp = node.Second();
            else
                throw new Exception();

            if (temp is HuffmanLeaf)
                return ((HuffmanLeaf)temp).GetValue();
            else if (temp is Pair)
                node = (Pair)temp;
            else
                throw new InvalidOperationException();
        }
    }
    // Decodes the next run length from the data stream given the next symbol from
    // the literal-length code. Reads zero or more symbol bits.
    // @param sym the symbol in the range [257, 285]
    // @return the run length based on the symbol, which is in the range [3, 258]
    private int DecodeRunLength(int sym)
    {
        if (sym < 257 || sym > 285)
            throw new FormatException("Invalid run length symbol: " + sym);
        // Symbols 257-264 map directly to lengths 3-10 with no extra bits.
        if (sym <= 264)
            return sym - 254;
        else if (sym <= 284)
        {
            // Each group of four symbols adds one extra bit. Symbol 265 gives 0 bits, base 4<<0...
            // in practice 265 reads 1 bit for base 11, and 281 reads 5 bits for base 131.
            int bits = (sym - 261) / 4;
            return (((sym - 265) % 4 + 4) << bits) + 3 + ReadInt(bits);
        }
        else  // sym == 285
            return 258;
    }
    // Decodes the next run distance from the data stream given the next
    // distance symbol. Reads zero or more symbol bits.
    // @param sym the symbol in the range [0, 29]
    // @return the run distance based on the symbol, which is in the range [1, 32768]
    private int DecodeDistance(int sym)
    {
        if (sym <= 3)
            return sym + 1;
        else if (sym <= 29)
        {
            // Each pair of symbols adds one extra bit. Symbol 4 reads 1 bit for base 5, and symbol
            // 29 reads 13 bits for base 24577, which reaches up to 32768.
            int bits = sym / 2 - 1;
            return (((sym % 2) + 2) << bits) + 1 + ReadInt(bits);
        }
        else
            throw new FormatException("Invalid distance symbol: " + sym);
    }
    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                writer.Dispose();
                output.Dispose();
            }
        }
        disposed = true;
    }
    private int ReadInt(int numBits)
    {
        // The limit of 31 bits keeps the shifted bits out of the sign bit of an int.
        if (numBits < 0 || numBits >= 32)
            throw new ArgumentException();
        int result = 0;
        for (int i = 0; i < numBits; i++)
            result |= input.ReadRequiredBit() << i;
        return result;
    }
}
