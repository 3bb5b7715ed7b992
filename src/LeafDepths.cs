/*
 * Stores one depth per leaf index of a binary code tree and converts both ways. A tree is walked
 * to record the depth of each leaf. A depth list is rebuilt into a tree level by level, starting
 * from the deepest depth. Either constructor fills the private array, and no member changes it
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System;

internal sealed class LeafDepths
{
    private readonly int[] depths;

    /// <summary>
    /// Copies the caller's array, so later changes to that array do not reach this object. It then
    /// rejects any negative entry. Zero is allowed, and BuildTree gives a zero-depth index no leaf.
    /// </summary>
    public LeafDepths(int[] depths)
    {
        if (depths == null)
        {
            throw new Exception(StringTable.Lookup(1354100780));
        }
        this.depths = new int[depths.Length];
        Array.Copy(depths, this.depths, depths.Length);
        foreach (int depth in depths)
        {
            if (depth < 0)
            {
                throw new Exception(StringTable.Lookup(1354101247));
            }
        }
    }

    /// <summary>
    /// Indices the tree never reaches keep depth 0. The root counts as depth 0, so leaves under a
    /// root pair start at depth 1.
    /// </summary>
    public LeafDepths(HuffmanTree tree, int size)
    {
        this.depths = new int[size];
        AssignDepths(tree.Root(), 0);
    }

    public int LeafCount()
    {
        return this.depths.Length;
    }

    public int DepthAt(int index)
    {
        if (index < 0 || index >= this.depths.Length)
        {
            throw new Exception(StringTable.Lookup(1354101217));
        }
        return this.depths[index];
    }

    /// <summary>
    /// Each pass adds the leaves at that depth in index order, then pairs the previous, deeper
    /// level's nodes two by two, and every level must come out even. Example: depths [1,2,2] give
    /// level 2 = [leaf1, leaf2], then level 1 = [leaf0, Pair(leaf1, leaf2)], and the root pairs
    /// those two. An empty array makes Enumerable.Max throw.
    /// </summary>
    public HuffmanTree BuildTree()
    {
        List<Criterion> nodes = new List<Criterion>();
        for (int depth = Enumerable.Max(this.depths); depth >= 1; depth--)
        {
            List<Criterion> level = new List<Criterion>();
            for (int i = 0; i < this.depths.Length; i++)
            {
                if (this.depths[i] == depth)
                {
                    level.Add(new HuffmanLeaf(i));
                }
            }
            for (int j = 0; j < nodes.Count; j += 2)
            {
                level.Add(new Pair(nodes[j], nodes[j + 1]));
            }
            nodes = level;
            if (nodes.Count % 2 != 0)
            {
                throw new Exception(StringTable.Lookup(1354101195));
            }
        }
        // Level 1 must hold exactly two nodes to form the root. This also throws when every depth
        // is 0, because the loop then never runs and nodes stays empty.
        if (nodes.Count != 2)
        {
            throw new Exception(StringTable.Lookup(1354101195));
        }
        return new HuffmanTree(new Pair(nodes[0], nodes[1]), this.depths.Length);
    }

    private void AssignDepths(Criterion node, int depth)
    {
        if (node is Pair pair)
        {
            this.AssignDepths(pair.First(), depth + 1);
            this.AssignDepths(pair.Second(), depth + 1);
            return;
        }
        if (node is HuffmanLeaf leaf)
        {
            int index = leaf.GetValue();
            if (index >= this.depths.Length)
            {
                throw new Exception(StringTable.Lookup(1354101088));
            }
            // A nonzero slot means the same leaf index was already reached elsewhere in the tree.
            if (this.depths[index] != 0)
            {
                throw new Exception(StringTable.Lookup(1354101124));
            }
            this.depths[index] = depth;
            return;
        }
        throw new Exception(StringTable.Lookup(1354101058));
    }
}
