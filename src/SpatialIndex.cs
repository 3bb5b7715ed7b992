/*
 * Indexes items by rectangle in a quadtree that splits each node's area into four quadrants and
 * recycles nodes and entries through shared stacks. An item with its bounds goes down from the
 * root into the first quadrant that wholly contains it. Rectangle and point queries walk every
 * created node and collect items whose stored bounds match. The file also holds a writer that
 * emits the values of a string-keyed dictionary, a holder of three colours, and a source of 4-byte
 * random keys with no zero bytes. It also holds a device driver that checks settings, sends them
 * as commands and fills its fields from typed binary or text responses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;

/// <summary>
/// Maps each item to one entry, and each entry records the node it was placed in so neighbour
/// searches can start there.
/// </summary>
internal sealed class SpatialIndex<T>
{
    private QuadNode root;
    /// <summary>
    /// An item count at or above this in a node lets that node subdivide.
    /// </summary>
    internal int maxItemsPerNode;
    internal int maxDepth;

    /// <summary>
    /// Holds one entry per item, so a second Insert of the same item reuses the first entry and the
    /// bounds stored in it.
    /// </summary>
    internal Dictionary<T, Entry> itemMap = new Dictionary<T, Entry>();

    /// <summary>
    /// The root gets no own rectangle; it keeps only the four quadrants cut from bounds, and every
    /// later child is cut the same way from one of them.
    /// </summary>
    public SpatialIndex(int maxItemsPerNode, int maxDepth, ref BoundingBox bounds)
    {
        // A node subdivides once its number of entries reaches this value.
        this.maxItemsPerNode = maxItemsPerNode;
        // Nodes stop subdividing when they reach this depth.
        this.maxDepth = maxDepth;
        // Construct the first node on the stack.
        root = CreateNode(this, null, 0, ref bounds);
    }

    #region Memory
    /// <summary>
    /// Static fields of a generic class exist once per type argument, so every SpatialIndex of the
    /// same T shares these two stacks.
    /// </summary>
    internal static Stack<QuadNode> nodePool = new Stack<QuadNode>();
    internal static Stack<Entry> entryPool = new Stack<Entry>();

    /// <summary>
    /// Returns every child node and every entry to the pools but keeps the root object and its
    /// quadrant rectangles, so the tree covers the same area afterward; owner is set again because
    /// Release clears it.
    /// </summary>
    public void Reset()
    {
        root.Release();
        root.owner = this;
        itemMap.Clear();
    }

    /// <summary>
    /// Swaps in empty stacks, dropping all pooled nodes and entries for every index of this T.
    /// </summary>
    public static void ResetPools()
    {
        nodePool = new Stack<QuadNode>();
        entryPool = new Stack<Entry>();
    }
    #endregion

    #region Core
    /// <summary>
    /// Taking bounds by reference avoids copying the four-float struct on each call; the public
    /// overloads below all end here.
    /// </summary>
    public void Insert(T item, ref BoundingBox bounds)
    {
        if (!itemMap.TryGetValue(item, out Entry entry))
        {
            entry = CreateEntry(item, ref bounds);
            itemMap.Add(item, entry);
        }

        // Once we find where in the tree the bounding box fits, we can add it there.
        root.Place(entry);
    }

    public void Insert(T item, BoundingBox bounds)
    {
        Insert(item, ref bounds);
    }

    /// <summary>
    /// Width and height become right and bottom edges: x 10, y 20, w 30, h 40 gives the box (10,
    /// 20, 40, 60).
    /// </summary>
    public void InsertRect(T item, float x, float y, float w, float h)
    {
        var bounds = new BoundingBox(x, y, x + w, y + h);
        Insert(item, ref bounds);
    }

    /// <summary>
    /// The caller's list is cleared and reused when given, or a new one is created and handed back
    /// through the ref parameter; the result is true when at least one item overlaps.
    /// </summary>
    public bool Query(ref BoundingBox queryBounds, ref List<T> itemsInBounds)
    {
        // Allocate memory for our union list if none exists already.
        if (itemsInBounds != null)
        {
            itemsInBounds.Clear();
        }
        else
        {
            itemsInBounds = new List<T>();
        }

        // Start recursion
        root.CollectInBounds(ref queryBounds, itemsInBounds);

        return itemsInBounds.Count > 0;
    }

    public bool QueryBounds(BoundingBox queryBounds, ref List<T> itemsInBounds)
    {
        return Query(ref queryBounds, ref itemsInBounds);
    }

    public bool QueryRegion(float x, float y, float w, float h, ref List<T> itemsInBounds)
    {
        var queryBounds = new BoundingBox(x, y, x + w, y + h);
        return Query(ref queryBounds, ref itemsInBounds);
    }

    /// <summary>
    /// Builds a new list on every call only to test for a hit; CollectAt reuses a caller's list
    /// instead.
    /// </summary>
    public bool HasItemAt(float x, float y)
    {
        var itemsAtPoint = new List<T>();
        root.CollectAtPoint(x, y, itemsAtPoint);

        return itemsAtPoint.Count > 0;
    }

    public bool CollectAt(float x, float y, ref List<T> itemsAtPoint)
    {
        // Allocate memory for our union list if none exists already.
        if (itemsAtPoint != null)
        {
            itemsAtPoint.Clear();
        }
        else
        {
            itemsAtPoint = new List<T>();
        }

        // Start recursion
        root.CollectAtPoint(x, y, itemsAtPoint);

        return itemsAtPoint.Count > 0;
    }

    /// <summary>
    /// Gathers items whose bounds overlap the given item's bounds by searching its own node, that
    /// node's subtree and its chain of ancestors; sibling subtrees are not visited, and an unknown
    /// item leaves the list empty.
    /// </summary>
    public bool FindNeighbors(T item, ref List<T> affectedItems)
    {
        if (affectedItems != null)
        {
            affectedItems.Clear();
        }
        else
        {
            // Sizing the new list to the whole item count means it never has to grow while
            // filling.
            affectedItems = new List<T>(itemMap.Count);
        }

        if (itemMap.TryGetValue(item, out Entry entry))
        {
            QuadNode node = entry.node;
            // Query the node of the entry for entries it may come in contact with.
            if (node.entries.Count > 0)
            {
                for (int i = 0; i < node.entries.Count; ++i)
                {
                    // The reference test keeps the item from being reported as its own neighbour.
                    if (entry != node.entries[i] && entry.bounds.Overlaps(ref node.entries[i].bounds))
                    {
                        affectedItems.Add(node.entries[i].item);
                    }
                }
            }

            // Query the children of the node for entries it may come in contact with.
            if (node.isSubdivided)
            {
                for (int i = 0; i < 4; ++i)
                {
                    if (node.children[i] != null)
                    {
                        node.children[i].CollectInBounds(ref entry.bounds, affectedItems);
                    }
                }
            }

            // Query the parent nodes of the node
            node = node.parent;

            // Ancestors hold entries that fit no single quadrant, or that arrived before the node
            // subdivided, so they can overlap this entry.
            while (node != null)
            {
                if (node.entries.Count > 0)
                {
                    for (int i = 0; i < node.entries.Count; ++i)
                    {
                        if (entry.bounds.Overlaps(ref node.entries[i].bounds))
                        {
                            affectedItems.Add(node.entries[i].item);
                        }
                    }
                }

                node = node.parent;
            }
        }

        return false;
    }

    public int CountNodes()
    {
        int count = 0;
        CountNodes(root, ref count);
        return count;
    }

    /// <summary>
    /// Counts the node itself and then recurses only into children that were actually created.
    /// </summary>
    private void CountNodes(QuadNode node, ref int count)
    {
        count++;
        if (node.isSubdivided)
        {
            for (int i = 0; i < 4; i++)
            {
                if (node.children[i] != null)
                {
                    CountNodes(node.children[i], ref count);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Reads a node from the pool when one is free, else allocates, and overwrites every field that
    /// a reused node might still carry.
    /// </summary>
    private static QuadNode CreateNode(SpatialIndex<T> owner, QuadNode parent, int depth, ref BoundingBox bounds)
    {
        var node = nodePool.Count > 0 ? nodePool.Pop() : new QuadNode();

        // Mimics object constructor behavior
        node.owner = owner;
        node.parent = parent;
        // Prevent any child nodes from existing.
        node.isSubdivided = false;
        node.depth = depth;

        // Cache some values.
        var x = bounds.Left + (bounds.Right - bounds.Left) * 0.5f;
        // For bounds (0, 0, 100, 50) the centre is (50, 25), giving quadrant 0 (0, 0, 50, 25), 1
        // (50, 0, 100, 25), 2 (50, 25, 100, 50) and 3 (0, 25, 50, 50).
        var y = bounds.Top + (bounds.Bottom - bounds.Top) * 0.5f;

        // Recalculate quadrant boundaries.
        node.quadrantBounds[0].Set(bounds.Left, bounds.Top, x, y);
        node.quadrantBounds[1].Set(x, bounds.Top, bounds.Right, y);
        node.quadrantBounds[2].Set(x, y, bounds.Right, bounds.Bottom);
        node.quadrantBounds[3].Set(bounds.Left, y, x, bounds.Bottom);

        return node;
    }

    /// <summary>
    /// A pooled entry keeps no item or node after Release, and this sets its item and a copy of the
    /// bounds.
    /// </summary>
    private static Entry CreateEntry(T item, ref BoundingBox bounds)
    {
        var entry = entryPool.Count > 0 ? entryPool.Pop() : new Entry();
        entry.item = item;
        entry.bounds = bounds;
        return entry;
    }

    /// <summary>
    /// A node that has reached its item limit is flagged subdivided, and its children are created
    /// one at a time, only when an entry fits a quadrant.
    /// </summary>
    internal sealed class QuadNode
    {
        internal SpatialIndex<T> owner;
        internal QuadNode parent;
        internal bool isSubdivided;
        internal int depth;
        /// <summary>
        /// Mutable structs held in an array, so Set changes the stored rectangles in place.
        /// </summary>
        internal BoundingBox[] quadrantBounds = new BoundingBox[4];
        internal QuadNode[] children = new QuadNode[4];
        internal List<Entry> entries = new List<Entry>();

        #region Memory
        /// <summary>
        /// Frees the whole subtree depth first; each entry loses its item and node link before it
        /// is pooled.
        /// </summary>
        internal void Release()
        {
            owner = null;
            parent = null;
            isSubdivided = false;

            for (int i = 0; i < 4; ++i)
            {
                // Add all nodes to the collection for reuse.
                if (children[i] != null)
                {
                    nodePool.Push(children[i]);
                    children[i].Release();
                    children[i] = null;
                }
            }

            for (int i = 0; i < entries.Count; ++i)
            {
                entryPool.Push(entries[i]);
                entries[i].node = null;
                entries[i].item = default(T);
            }

            entries.Clear();
        }
        #endregion

        /// <summary>
        /// Routes an entry to the deepest existing or new child whose quadrant fully contains its
        /// bounds, else keeps it in this node.
        /// </summary>
        internal void Place(Entry entry)
        {
            if (isSubdivided)
            {
                for (int i = 0; i < 4; ++i)
                {
                    // Quadrants are tried in order 0 to 3, so a box lying exactly on a shared edge
                    // goes to the first one that contains it.
                    if (quadrantBounds[i].Contains(ref entry.bounds))
                    {
                        if (children[i] == null)
                        {
                            children[i] = CreateNode(owner, this, depth + 1, ref quadrantBounds[i]);
                        }

                        children[i].Place(entry);
                        return;
                    }
                }

                // An entry that straddles quadrants stays at this node even after subdivision.
                entries.Add(entry);
                entry.node = this;
                return;
            }

            // Entries already held when the node subdivides stay here; only later insertions are
            // pushed down.
            entries.Add(entry);
            entry.node = this;

            // Example with a limit of 4 and depth limit 3: the fourth entry at depth 1 sets the
            // flag, while at depth 3 the node keeps growing instead.
            if (entries.Count >= owner.maxItemsPerNode && depth < owner.maxDepth)
            {
                isSubdivided = true;
            }
        }

        /// <summary>
        /// Checks every entry in every created node, without first testing the query against the
        /// node's quadrants.
        /// </summary>
        internal void CollectInBounds(ref BoundingBox bounds, List<T> results)
        {
            if (entries.Count > 0)
            {
                for (int i = 0; i < entries.Count; ++i)
                {
                    if (bounds.Overlaps(ref entries[i].bounds))
                    {
                        results.Add(entries[i].item);
                    }
                }
            }

            for (int i = 0; i < 4; ++i)
            {
                if (children[i] != null)
                {
                    children[i].CollectInBounds(ref bounds, results);
                }
            }
        }

        /// <summary>
        /// Same walk as CollectInBounds with a point test; edges count as inside, so (10, 5) hits a
        /// box whose right edge is 10.
        /// </summary>
        internal void CollectAtPoint(float x, float y, List<T> results)
        {
            if (entries.Count > 0)
            {
                for (int i = 0; i < entries.Count; ++i)
                {
                    if (entries[i].bounds.Contains(x, y))
                    {
                        results.Add(entries[i].item);
                    }
                }
            }

            for (int i = 0; i < 4; ++i)
            {
                if (children[i] != null)
                {
                    children[i].CollectAtPoint(x, y, results);
                }
            }
        }
    }

    /// <summary>
    /// The node link is set by Place and cleared by Release, and FindNeighbors reads it.
    /// </summary>
    internal sealed class Entry
    {
        internal QuadNode node;
        internal T item;
        internal BoundingBox bounds;
    }

    /// <summary>
    /// The index's rectangle: left, top, right and bottom edges, a point on an edge being inside.
    /// It is a mutable struct, so the quadrant array holds its rectangles in place.
    /// </summary>
    internal struct BoundingBox
    {
        internal float Left;
        internal float Top;
        internal float Right;
        internal float Bottom;

        public BoundingBox(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Assigning to this replaces all four edges at once on the stored struct.
        /// </summary>
        public void Set(float left, float top, float right, float bottom)
        {
            this = new BoundingBox(left, top, right, bottom);
        }

        /// <summary>
        /// Uses inclusive comparisons, so boxes that only touch overlap: (0, 0, 10, 10) and (10, 0,
        /// 20, 10) share the edge x = 10.
        /// </summary>
        public bool Overlaps(ref BoundingBox other)
        {
            return other.Left <= Right && other.Right >= Left && other.Top <= Bottom && other.Bottom >= Top;
        }

        /// <summary>
        /// True when the other box lies wholly inside this one, edges included.
        /// </summary>
        public bool Contains(ref BoundingBox other)
        {
            return other.Left >= Left && other.Right <= Right && other.Top >= Top && other.Bottom <= Bottom;
        }

        public bool Contains(float x, float y)
        {
            return x >= Left && x <= Right && y >= Top && y <= Bottom;
        }
    }
}

/// <summary>
/// Writes a dictionary-shaped object as a series of fields holding its values; the keys are only
/// used for ordering.
/// </summary>
internal sealed class ExpandoObjectWriter : ObjectWriter
{
    public ExpandoObjectWriter(TableTextWriter writer) : base(writer)
    {
    }

    /// <summary>
    /// The returned closure casts each item to IDictionary&lt;string, object&gt;, so an item of
    /// another type throws InvalidCastException.
    /// </summary>
    protected override Action<T> CreateHandler<T>(T value)
    {
        // Writes every value of the dictionary, ordered by key when a comparer is set.
        void Callback(T item)
        {
            var entries = ((IDictionary<string, object>)(object)item).AsEnumerable();
            // Without a key comparer the values follow the dictionary's own enumeration order.
            if (Serializer().Options().KeyComparer() != null)
            {
                entries = entries.OrderBy(x => x.Key, Serializer().Options().KeyComparer());
            }

            foreach (var entryValue in entries.Select(x => x.Value))
            {
                Serializer().WriteField<object>(entryValue);
            }
        }

        return Callback;
    }
}

/// <summary>
/// Holds three colours behind paired get and set methods; Color is a struct, so values are copied
/// in and out.
/// </summary>
public sealed class ColorSettings
{
    private Color primary;
    private Color secondary;
    private Color tertiary;

    public Color Primary()
    {
        return primary;
    }

    public void Primary(Color value)
    {
        primary = value;
    }

    public Color Secondary()
    {
        return secondary;
    }

    public void Secondary(Color value)
    {
        secondary = value;
    }

    public Color Tertiary()
    {
        return tertiary;
    }

    public void Tertiary(Color value)
    {
        tertiary = value;
    }
}

internal sealed class NonZeroKeySource
{
    private readonly RandomNumberGenerator _rng;
    public NonZeroKeySource(RandomNumberGenerator rng)
    {
        _rng = rng;
    }

    /// <summary>
    /// Each call returns a new 4-byte array, and every byte lies in 1 to 255, giving 255 to the
    /// fourth power possible keys.
    /// </summary>
    public byte[] NextKey()
    {
        // Only generates non-zero bytes.
        byte[] data = new byte[4];
        _rng.GetNonZeroBytes(data);
        return data;
    }
}

/// <summary>
/// Sends a model request when created, then reads typed responses to apply default settings and to
/// fill measurement, sample and waveform buffers; in text mode OnUpdate polls current, temperature
/// and voltage in turn.
/// </summary>
public class WaveformDriver : DeviceDriver
{
    /// <summary>
    /// Poll step for OnUpdate, cycling 0, 1, 2.
    /// </summary>
    internal byte phase;
    internal bool hasConfiguration;
    /// <summary>
    /// Next free slot in samples; it only grows here.
    /// </summary>
    internal short sampleCount;
    /// <summary>
    /// Next slot in waveformData for incoming 16-bit values.
    /// </summary>
    internal short writeIndex;
    /// <summary>
    /// Number of 256-byte waveform chunks still expected after a header.
    /// </summary>
    internal short repeatCount;
    /// <summary>
    /// Holds up to 1900 values parsed from text sample responses.
    /// </summary>
    internal float[] samples = new float[1900];
    /// <summary>
    /// Holds up to 4096 values, which is 32 chunks of 128 values.
    /// </summary>
    internal short[] waveformData = new short[4096];

    public WaveformDriver(DeviceHost host) : base(host)
    {
        SendCommand(CommandId.RequestModel);
    }

    /// <summary>
    /// Returns the same table value as PhaseDegrees.
    /// </summary>
    public override short Frequency()
    {
        return PhaseDegrees();
    }

    /// <summary>
    /// Maps a setting that is a multiple of 5 from 5 to 120 to a fixed table value; any other
    /// setting, such as 0 or 7, gives -1.
    /// </summary>
    private short PhaseDegrees()
    {
        short setting = GetPhaseSetting();
        if (setting <= 60)
        {
            switch (setting)
            {
                case 5: return 7;
                case 10: return 21;
                case 15: return 35;
                case 20: return 49;
                case 25: return 64;
                case 30: return 78;
                case 35: return 93;
                case 40: return 107;
                case 45: return 121;
                case 50: return 136;
                case 55: return 151;
                case 60: return 165;
            }

            return -1;
        }

        switch (setting)
        {
            case 65: return 180;
            case 70: return 195;
            case 75: return 210;
            case 80: return 222;
            case 85: return 237;
            case 90: return 252;
            case 95: return 267;
            case 100: return 282;
            case 105: return 298;
            case 110: return 312;
            case 115: return 324;
            case 120: return 340;
        }

        return -1;
    }

    public float[] GetSamples()
    {
        return samples;
    }

    public short[] GetWaveformData()
    {
        return waveformData;
    }

    /// <summary>
    /// Accepts 5 to 120 in steps of 5, stores the setting, sends it, and returns the table value
    /// for the current setting.
    /// </summary>
    public override short PhaseAngle(int value)
    {
        if (value < 5 || value > 120)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050432), string.Format(StringTable.Lookup(1354050832), 5, 120));
        }

        if (value % 5 != 0)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050420), StringTable.Lookup(1354050415));
        }

        phaseSetting = (short)value;
        using (var command = CreateCommand(CommandId.AdjustCDAC))
        {
            command.WriteInt32(value);
            SendCommand(command);
        }

        return PhaseDegrees();
    }

    /// <summary>
    /// Accepts 0 to 255, stores the value and sends it unchanged.
    /// </summary>
    public override void DutyCycle(int value)
    {
        if (value < 0 || value > 255)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050432), string.Format(StringTable.Lookup(1354050832), 0, 255));
        }

        dutyCycleSetting = (short)value;
        using (var command = CreateCommand(CommandId.SetDutyCycle))
        {
            command.WriteInt32(value);
            SendCommand(command);
        }
    }

    /// <summary>
    /// Accepts 0 to 25500; the short cast cannot overflow in that range.
    /// </summary>
    public override void Frequency(int value)
    {
        if (value < 0 || value > 25500)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050432), string.Format(StringTable.Lookup(1354050832), 0, 25500));
        }

        frequencySetting = (short)value;
        using (var command = CreateCommand(CommandId.FrequencyAdjust))
        {
            // Integer division sends hundreds: 25500 sends 255 and 150 sends 1.
            command.WriteInt32(frequencySetting / 100);
            SendCommand(command);
        }
    }

    /// <summary>
    /// Accepts 0 to 255, stores the value and sends it unchanged.
    /// </summary>
    public override void SlewRate(int value)
    {
        if (value < 0 || value > 255)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050432), string.Format(StringTable.Lookup(1354050832), 0, 255));
        }

        slewRateSetting = (short)value;
        using (var command = CreateCommand(CommandId.SlewAdjustment))
        {
            command.WriteInt32(value);
            SendCommand(command);
        }
    }

    internal override void OnMessageReceived(object sender, ContextEventArgs e)
    {
        BinaryStreamReader reader = e.GetContext();

        // While chunks are pending, any message of exactly 256 bytes is taken as 128 waveform
        // values, not parsed as a typed response.
        if (repeatCount > 0 && reader.GetAvailableBytes() == 256)
        {
            for (int count = reader.GetAvailableBytes() / 2, i = 0; i < count; i++)
            {
                // Stops storing once the buffer is full; each chunk still counts down repeatCount.
                if (writeIndex < 0 || writeIndex >= waveformData.Length)
                {
                    break;
                }

                waveformData[writeIndex++] = reader.ReadInt16();
            }

            repeatCount--;
            return;
        }

        // The first byte is skipped; the second selects the response type.
        reader.ReadByte();
        var type = (ResponseType)reader.ReadByte();
        switch (type)
        {
            case ResponseType.Current:
                // A 5-character text field; double.TryParse uses the current culture, and on
                // failure the old value stays.
                if (double.TryParse(reader.ReadRawString(5), out var currentValue))
                {
                    current = currentValue;
                }
                return;
            case ResponseType.Temperature:
                if (double.TryParse(reader.ReadRawString(5), out var temperatureValue))
                {
                    temperature = temperatureValue;
                }
                return;
            case ResponseType.TextIdentity:
                hasConfiguration = true;
                isTextProtocol = true;
                // Reads a 1-character model code and skips four fixed-width text fields of 2, 2, 2
                // and 3 characters.
                string model = reader.ReadRawString(1);
                reader.ReadRawString(2);
                reader.ReadRawString(2);
                reader.ReadRawString(2);
                reader.ReadRawString(3);
                // Applies default settings, each of which sends its own command before the model
                // code picks the state.
                DutyCycle(1);
                Frequency(100);
                SlewRate(5);
                PhaseAngle(30);
                // A model code matching neither string leaves deviceState unchanged.
                if (model == StringTable.Lookup(1354050378))
                {
                    deviceState = DeviceState.Continuous;
                }
                else if (model == StringTable.Lookup(1354050370))
                {
                    deviceState = DeviceState.Sweep;
                }
                return;
            case ResponseType.BinaryIdentity:
                hasConfiguration = true;
                isTextProtocol = false;
                firmwareVersion = reader.ReadInt16();
                short modelId = reader.ReadInt16();
                reader.ReadInt16();
                reader.ReadInt16();
                reader.ReadInt16();
                reader.ReadInt16();
                // Extended devices keep the version and stop here, skipping the defaults and the
                // state choice.
                if (this is ExtendedDevice)
                {
                    return;
                }

                DutyCycle(1);
                Frequency(100);
                SlewRate(5);
                PhaseAngle(30);
                // Model 6 selects Continuous and 7 selects Sweep; any other id leaves the state as
                // it was.
                switch (modelId)
                {
                    case 6:
                        deviceState = DeviceState.Continuous;
                        return;
                    case 7:
                        deviceState = DeviceState.Sweep;
                        return;
                }
                return;
            // One 16-bit value is skipped, then four floats are read in fixed order.
            case ResponseType.Measurements:
                reader.ReadInt16();
                current = reader.ReadSingle();
                temperature = reader.ReadSingle();
                inputVoltage = reader.ReadSingle();
                outputVoltage = reader.ReadSingle();
                return;
            // Starts a waveform transfer: later 256-byte messages fill waveformData from slot 0
            // until this many chunks are read.
            case ResponseType.WaveformHeader:
                writeIndex = 0;
                repeatCount = reader.ReadInt16();
                return;
            case ResponseType.Voltage:
                // The && means the second field is read only if the first parses, and both
                // voltages are set only when both parse.
                if (double.TryParse(reader.ReadRawString(5), out var inputValue) && double.TryParse(reader.ReadRawString(5), out var outputValue))
                {
                    inputVoltage = inputValue;
                    outputVoltage = outputValue;
                }
                return;
            // Example: 23 available bytes give 4 fields, and the last 3 bytes stay unread.
            case ResponseType.Samples:
                if (sampleCount <= samples.Length)
                {
                    // Each sample is parsed from a 5-character text field, so the count of fields
                    // is taken as available bytes divided by 5.
                    for (int count = reader.GetAvailableBytes() / 5, i = 0; i < count; i++)
                    {
                        // Fields are still read once the buffer is full, but their values are
                        // dropped.
                        if (float.TryParse(reader.ReadRawString(5), out var sample) && sampleCount < samples.Length)
                        {
                            samples[sampleCount++] = sample;
                        }
                    }
                }
                return;
        }
    }

    /// <summary>
    /// Polls only after an identity response chose the text protocol and while the device is not
    /// Disabled.
    /// </summary>
    internal override void OnUpdate()
    {
        if (!hasConfiguration || !isTextProtocol || deviceState == DeviceState.Disabled)
        {
            return;
        }

        // One request per call in a fixed order of current, temperature, voltage.
        switch (phase++)
        {
            case 0:
                SendCommand(CommandId.RequestCurrent);
                break;
            case 1:
                SendCommand(CommandId.RequestTemperature);
                break;
            case 2:
                SendCommand(CommandId.RequestVoltage);
                break;
        }

        // After case 2 the post-increment leaves 3, which wraps to 0 so the next call asks for
        // current again.
        if (phase >= 3)
        {
            phase = 0;
        }
    }
}
