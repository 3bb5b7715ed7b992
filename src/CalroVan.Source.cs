/*
 * Holds small helpers that share no state with each other: a value source that carries a runtime
 * type, a case-insensitive enum text converter, a per-frame performance sampler, an eight-colour
 * holder and a node keyed by its set of path segments. PerformanceMonitor is driven by repeated
 * RecordFrame calls and publishes a finished sample about once per second of accumulated interval
 * time. HierarchyNode grows through Extend, which copies the current node's tables into new
 * collections, so later edits to one node's collections do not reach the other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

/// <summary>
/// Subclasses supply the transfer in both directions and the change test; GetValueType returns null
/// until SetValueType has been called.
/// </summary>
internal abstract class TypedValueSource : ValueBase
{
    private Type _valueType;
    protected TypedValueSource(int kind) : base(kind)
    {
    }
    public abstract object TransferValue();
    public abstract void TransferValue(object value);
    public abstract bool StateChanged(TypedValueSource entry);
    public Type GetValueType()
    {
        return this._valueType;
    }

    public void SetValueType(Type type)
    {
        this._valueType = type;
    }
}

internal sealed class EnumStringConverter : BaseConverter
{
    public EnumStringConverter(Type enumType)
    {
        // Only enum types are accepted; any other type throws ArgumentException with its full name
        // in the message.
        if (!typeof(Enum).IsAssignableFrom(enumType))
        {
            throw new ArgumentException(StringTable.Lookup(1354043483) + enumType.FullName + StringTable.Lookup(1354041504));
        }
        this._enumType = enumType;
    }

    public override object ConvertFromString(string text, Context context, MemberMap map)
    {
        var result = default(object);
        // Parsing ignores case, and Enum.Parse also accepts numeric text and comma-separated
        // names. Any exception from it, including for null, empty or unknown text, is swallowed
        // and the text goes to the base converter, whose result or exception is returned instead.
        try
        {
            var enumValue = Enum.Parse(this._enumType, text, true);
            result = enumValue;
        }
        catch
        {
            var baseFallback = base.ConvertFromString(text, context, map);
            result = baseFallback;
        }
        return result;
    }

    private readonly Type _enumType;
}

internal static class PerformanceMonitor
{
    /// <summary>
    /// Adds one frame and its interval to the running totals and returns until at least one second
    /// has accumulated; then it fills CurrentSample and resets the totals. Example: 50 frames whose
    /// intervals sum to 1.25 s give FrameCount 50 and FrameTimeMs 1.25 / 50 × 1000 = 25.
    /// </summary>
    internal static void RecordFrame(ScheduleSettings settings)
    {
        _frameCount++;
        double seconds = _elapsedSeconds;
        TimeSpan interval = settings.Interval();
        double totalSeconds = seconds + interval.TotalSeconds;
        _elapsedSeconds = totalSeconds;
        if (_elapsedSeconds < 1.0)
        {
            return;
        }
        CurrentSample.FrameCount = _frameCount;
        CurrentSample.FrameTimeMs = (_elapsedSeconds / _frameCount) * 1000.0;
        // Each finished sample writes one slot of the 60-entry rings, chosen by the sample counter
        // modulo the length, so the 61st sample overwrites the first.
        FrameCountHistory[_sampleIndex % FrameCountHistory.Length] = CurrentSample.FrameCount;
        FrameTimeHistory[_sampleIndex % FrameTimeHistory.Length] = CurrentSample.FrameTimeMs;
        // The averages run over all 60 slots, including ones still zero, so after the first sample
        // the average frame count is FrameCount / 60.
        CurrentSample.AverageFrameCount = (float)FrameCountHistory.Average();
        CurrentSample.AverageFrameTimeMs = FrameTimeHistory.Average();
        // The value is divided by 1048576 with integer truncation, so it holds whole mebibytes,
        // not bytes.
        CurrentSample.ManagedMemoryBytes = GC.GetTotalMemory(false) / 1048576L;
        CurrentSample.Gen0Collections = GC.CollectionCount(0);
        CurrentSample.Gen1Collections = GC.CollectionCount(1);
        CurrentSample.Gen2Collections = GC.CollectionCount(2);
        // The process object is taken once and refreshed here, so these memory figures reflect
        // the current values.
        ProgramInstance.Refresh();
        CurrentSample.PrivateMemoryMb = (Int32)(ProgramInstance.PrivateMemorySize64 / 1024L / 1024L);
        CurrentSample.WorkingSetMb = (Int32)(ProgramInstance.WorkingSet64 / 1024L / 1024L);
        _frameCount = 0;
        _elapsedSeconds = 0.0;
        _sampleIndex++;
        // PerformanceSample is a struct, so LatestSample receives a copy that stays fixed while
        // CurrentSample is refilled.
        LatestSample = CurrentSample;
    }

    private static readonly int[] FrameCountHistory = new int[60];
    private static readonly double[] FrameTimeHistory = new double[60];
    private static long _sampleIndex;
    private static readonly System.Diagnostics.Process ProgramInstance = System.Diagnostics.Process.GetCurrentProcess();
    private static Int32 _frameCount;
    private static Double _elapsedSeconds;

    public struct PerformanceSample
    {
        public Int32 FrameCount;
        public Double FrameTimeMs;
        public Double AverageFrameCount;
        public Double AverageFrameTimeMs;
        public Int64 ManagedMemoryBytes;
        public Int64 Gen0Collections;
        public Int64 Gen1Collections;
        public Int64 Gen2Collections;
        public Int32 PrivateMemoryMb;
        public Int32 WorkingSetMb;
    }

    public static PerformanceSample CurrentSample;
    public static PerformanceSample LatestSample;
}

/// <summary>
/// Stores eight independent colours; each holds the default Color value until its setter is called.
/// </summary>
public sealed class ColorPalette2
{
    public Color GetColor1()
    {
        return this._color1;
    }

    public void SetColor1(Color color)
    {
        this._color1 = color;
    }

    public Color GetColor2()
    {
        return this._color2;
    }

    public void SetColor2(Color color)
    {
        this._color2 = color;
    }

    public Color GetColor3()
    {
        return this._color3;
    }

    public void SetColor3(Color color)
    {
        this._color3 = color;
    }

    public Color GetColor4()
    {
        return this._color4;
    }

    public void SetColor4(Color color)
    {
        this._color4 = color;
    }

    public Color GetColor5()
    {
        return this._color5;
    }

    public void SetColor5(Color color)
    {
        this._color5 = color;
    }

    public Color GetColor6()
    {
        return this._color6;
    }

    public void SetColor6(Color color)
    {
        this._color6 = color;
    }

    public Color GetColor7()
    {
        return this._color7;
    }

    public void SetColor7(Color color)
    {
        this._color7 = color;
    }

    public Color GetColor8()
    {
        return this._color8;
    }

    public void SetColor8(Color color)
    {
        this._color8 = color;
    }

    private Color _color1;
    private Color _color2;
    private Color _color3;
    private Color _color4;
    private Color _color5;
    private Color _color6;
    private Color _color7;
    private Color _color8;
}

/// <summary>
/// A node is identified by the set of its segments' ids; the key sorts them ordinally, so the same
/// segments in any order give the same key.
/// </summary>
internal sealed class HierarchyNode
{
    private readonly string _key;
    private readonly ReadOnlyCollection<PathSegment> _segments;
    private readonly Dictionary<string, HierarchyNode> _childrenByKey;
    private readonly Dictionary<string, HierarchyNode> _alternatesByKey;
    private readonly List<HierarchyNode> _children;
    private HierarchyNode _parent;
    private HierarchyNode _linkedNode;

    public HierarchyNode(PathSegment segment)
    {
        _segments = new ReadOnlyCollection<PathSegment>(new[] { segment });
        _childrenByKey = new Dictionary<string, HierarchyNode>();
        _alternatesByKey = new Dictionary<string, HierarchyNode>();
        _children = new List<HierarchyNode>();
        _key = BuildKey(this.GetSegments());
    }

    /// <summary>
    /// Union drops a segment already present under default equality, so extending with a duplicate
    /// keeps the same segments. The copied tables and list hold the same node objects, and the new
    /// node takes the parent and linked node of the node it extends rather than pointing to it.
    /// </summary>
    private HierarchyNode(HierarchyNode parent, PathSegment segment)
    {
        _segments = new ReadOnlyCollection<PathSegment>(parent.GetSegments().Union(new[] { segment }).ToList());
        _childrenByKey = new Dictionary<string, HierarchyNode>(parent.GetChildrenByKey());
        _alternatesByKey = new Dictionary<string, HierarchyNode>(parent.GetAlternatesByKey());
        _children = new List<HierarchyNode>(parent.GetChildren());
        this.SetParent(parent.GetParent());
        this.SetLinkedNode(parent.GetLinkedNode());
        _key = BuildKey(this.GetSegments());
    }

    public string GetKey()
    {
        return _key;
    }

    public ReadOnlyCollection<PathSegment> GetSegments()
    {
        return _segments;
    }

    public Dictionary<string, HierarchyNode> GetChildrenByKey()
    {
        return _childrenByKey;
    }

    public Dictionary<string, HierarchyNode> GetAlternatesByKey()
    {
        return _alternatesByKey;
    }

    public List<HierarchyNode> GetChildren()
    {
        return _children;
    }

    public HierarchyNode GetParent()
    {
        return _parent;
    }

    public void SetParent(HierarchyNode parent)
    {
        _parent = parent;
    }

    public HierarchyNode GetLinkedNode()
    {
        return _linkedNode;
    }

    public void SetLinkedNode(HierarchyNode linkedNode)
    {
        _linkedNode = linkedNode;
    }

    public HierarchyNode Extend(PathSegment segment)
    {
        return new HierarchyNode(this, segment);
    }

    /// <summary>
    /// Example: ids "b" and "a" yield "a", then the separator string, then "b"; a single segment
    /// yields just its id.
    /// </summary>
    public static string BuildKey(IEnumerable<PathSegment> segments)
    {
        var separator = StringTable.Lookup(1354042301);
        var identifiers = segments.Select(e => e.GetId()).OrderBy(id => id, StringComparer.Ordinal);
        var aggregated = string.Join(separator, identifiers);
        return aggregated;
    }
}
