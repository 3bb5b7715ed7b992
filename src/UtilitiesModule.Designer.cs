internal sealed partial class ReadOnlyItem : DeviceBase
{
    private int offset;
    private byte[] pendingData;
    private System.EventHandler<bool> finished;
    public ReadOnlyItem(DeviceHost host)
      : base(host)
    {
        string info = host.GetStringDescriptor(3);
        SetBuildDate(host.GetStringDescriptor(4));
        SetBuildTime(host.GetStringDescriptor(5));

        string code = info.Substring(0, 3);
        int boardType;

        if (code == StringTable.Lookup(1354049757))
            boardType = 1;
        else if (code == StringTable.Lookup(1354049751))
            boardType = 2;
        else
            boardType = 0;

        if (GetBuildDate().Substring(0, 10) == StringTable.Lookup(1354049737))
            SetDisplayName(string.Format(StringTable.Lookup(1354049700), boardType));
        else
            SetDisplayName(string.Format(StringTable.Lookup(1354049722), boardType, GetBuildDate().Replace(' ', '-'), GetBuildTime().Replace(':', '-')));

        code = info.Substring(4, 2);
        int statusCode;

        if (code == StringTable.Lookup(1354049681))
            statusCode = 1;
        else if (code == StringTable.Lookup(1354049674))
            statusCode = 2;
        else if (code == StringTable.Lookup(1354049667))
            statusCode = 5;
        else if (code == StringTable.Lookup(1354049652))
            statusCode = 20;
        else if (code == StringTable.Lookup(1354049645))
            statusCode = 25;
        else if (code == StringTable.Lookup(1354049638))
            statusCode = 200;
        else if (code == StringTable.Lookup(1354049631))
            statusCode = 1000;
        else
            statusCode = -1;

        SetModelCode(statusCode);

        _ = System.DateTime.TryParse(GetBuildDate() + StringTable.Lookup(1354052743) + GetBuildTime(), out buildTimestamp);
    }

    public void AddFinished(System.EventHandler<bool> handler)
    {
        System.EventHandler<bool> expected;
        System.EventHandler<bool> current = finished;

        do {
            expected = current;
            System.EventHandler<bool> combined = (System.EventHandler<bool>)System.Delegate.Combine(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref finished, combined, expected);
        }
        while (current != expected);
    }

    public void RemoveFinished(System.EventHandler<bool> handler)
    {
        System.EventHandler<bool> expected;
        System.EventHandler<bool> current = finished;

        do {
            expected = current;
            System.EventHandler<bool> remaining = (System.EventHandler<bool>)System.Delegate.Remove(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref finished, remaining, expected);
        }
        while (current != expected);
    }

    internal void StartTransfer(byte[] header, byte[] data)
    {
        offset = 0;
        pendingData = data;

        using (CommandBuffer writer = CreateWriter(CommandCode.INCOMMING_FIRMWARE)) {
            writer.Write(header, 0, -1);
            writer.WriteInt32(data.Length);
            SendCommand(writer);
        }
    }

    public void SendRun()
    {
        SendCommand(CommandCode.RUN);
    }

    internal override void OnMessageReceived(object sender, ContextEventArgs args)
    {
        BinaryStreamReader reader = args.GetContext();

        if (reader.ReadByte() == 1) {
            FrameKind kind = (FrameKind)reader.ReadInt32();
            reader.ReadInt32();

            switch (kind) {
                case FrameKind.NextBlock: {
                    using (CommandBuffer writer = CreateWriter()) {
                        if (offset >= pendingData.Length) {
                            pendingData = null;
                            finished?.Invoke(this, true);
                            break;
                        }

                        int chunk = System.Math.Min(512, pendingData.Length - offset);
                        writer.Write(pendingData, offset, chunk);

                        if (chunk != 512)
                            writer.WritePadding(512 - chunk);

                        offset += chunk;
                        SendCommand(writer);
                    }
                    break;
                }

                case FrameKind.Error:
                case FrameKind.Abort: {
                    finished?.Invoke(this, false);
                    break;
                }
            }
        }
    }

    internal override void OnUpdate()
    {
    }

    internal CommandBuffer CreateWriter(CommandCode code) => new CommandBuffer(code, 0);

    internal void SendCommand(CommandCode code)
    {
        using (CommandBuffer writer = CreateWriter(code)) {
            SendCommand(writer);
        }
    }

    internal void SendValueCommand<T>(CommandCode code, int value)
    {
        using (CommandBuffer writer = CreateWriter(code)) {
            switch (System.Type.GetTypeCode(typeof(T))) {
                case System.TypeCode.Int16: {
                    writer.WriteInt16((short)value);
                    break;
                }

                case System.TypeCode.Int32: {
                    writer.WriteInt32(value);
                    break;
                }

                default: {
                    throw new System.ArgumentException(StringTable.Lookup(1354049616), StringTable.Lookup(1354049586));
                }
            }

            SendCommand(writer);
        }
    }

    internal enum CommandCode
      : byte
    {
        NONE = 0,
        INCOMMING_SECURITY_BLOCK = 1,
        INCOMMING_FIRMWARE = 2,
        RUN = 3,
    }
}

internal sealed partial class ResultFilter
  : ChartComponent
{
    private System.Nullable<int> limit;
    public System.Nullable<int> GetLimit() => limit;

    public void SetLimit(System.Nullable<int> value)
    {
        limit = value;
    }

    public override System.Collections.Generic.IEnumerable<Node2> Filter(Node2 root, System.Collections.Generic.IEnumerable<Node2> current, bool errorWhenNoMatch) => new ResultFilterState(-2)
    {
        Owner = this,
        Source = current,
        ErrorWhenNoMatch = errorWhenNoMatch
    };
}

internal sealed class AxisScale
  : ViewElement
{
    private Bounds rect;
    private double minX;
    private double maxX;
    private double minY;
    private double maxY;
    private bool autoScaleX;
    private bool autoScaleY;

    public AxisScale()
    {
        SetMinX(double.MinValue);
        SetMaxX(double.MaxValue);
        SetMinY(double.MinValue);
        SetMaxY(double.MaxValue);
        SetWeight(0.0);
        SetAutoScaleX(true);
        SetAutoScaleY(true);
    }

    public double GetMinX() => minX;

    public void SetMinX(double value)
    {
        minX = value;
    }

    public double GetMaxX() => maxX;

    public void SetMaxX(double value)
    {
        maxX = value;
    }

    public double GetMinY() => minY;

    public void SetMinY(double value)
    {
        minY = value;
    }

    public double GetMaxY() => maxY;

    public void SetMaxY(double value)
    {
        maxY = value;
    }

    public bool GetAutoScaleX() => autoScaleX;

    public void SetAutoScaleX(bool value)
    {
        autoScaleX = value;
    }

    public bool GetAutoScaleY() => autoScaleY;

    public void SetAutoScaleY(bool value)
    {
        autoScaleY = value;
    }

    public override void Render(RenderContext rc)
    {
        base.Render(rc);
        Point2D corner;

        double left;

        if (!double.IsNaN(GetMinX()) && !GetMinX().Equals(double.MinValue))
            left = GetMinX();
        else if (!GetAutoScaleX())
            left = GetStart().InverseTransform(GetHost().GetPlotArea().Left());
        else
            left = GetStart().GetActualMinimum();

        double right;

        if (!double.IsNaN(GetMaxX()) && !GetMaxX().Equals(double.MaxValue))
            right = GetMaxX();
        else if (!GetAutoScaleX())
            right = GetStart().InverseTransform(GetHost().GetPlotArea().Right());
        else
            right = GetStart().GetActualMaximum();

        double bottom;

        if (!double.IsNaN(GetMinY()) && !GetMinY().Equals(double.MinValue))
            bottom = GetMinY();
        else if (!GetAutoScaleY())
            bottom = GetEnd().InverseTransform(GetHost().GetPlotArea().Top());
        else
            bottom = GetEnd().GetActualMinimum();

        double top;

        if (!double.IsNaN(GetMaxY()) && !GetMaxY().Equals(double.MaxValue))
            top = GetMaxY();
        else if (!GetAutoScaleY())
            top = GetEnd().InverseTransform(GetHost().GetPlotArea().Bottom());
        else
            top = GetEnd().GetActualMaximum();

        rect = new Bounds(CreateBounds(left, bottom), CreateBounds(right, top));
        double clipLeft;

        if (!GetAutoScaleX()) {
            clipLeft = GetHost().GetPlotArea().Left();
        }
        else {
            corner = GetStart().GetScreenMin();
            clipLeft = corner.X();
        }

        double clipBottom;

        if (!GetAutoScaleY()) {
            clipBottom = GetHost().GetPlotArea().Bottom();
        }
        else {
            corner = GetEnd().GetScreenMin();
            clipBottom = corner.Y();
        }

        double clipRight;

        if (!GetAutoScaleX()) {
            clipRight = GetHost().GetPlotArea().Right();
        }
        else {
            corner = GetStart().GetScreenMax();
            clipRight = corner.X();
        }

        double clipTop;

        if (!GetAutoScaleY()) {
            clipTop = GetHost().GetPlotArea().Top();
        }
        else {
            corner = GetEnd().GetScreenMax();
            clipTop = corner.Y();
        }

        Bounds clipping = Bounds.FromCorners(clipLeft, clipBottom, clipRight, clipTop);
        DrawingExtensions.DrawClippedRect(rc, clipping, rect, ResolveChain(GetFill(), -1), ResolveOrDefault(GetStroke(), -1), GetStrokeThickness());

        if (!string.IsNullOrEmpty(GetTitle())) {
            Point2D textPosition = ResolveWith(GetCenter);
            DrawingExtensions.DrawLabel(rc, clipping, textPosition, GetTitle(), CreateStyle(), ResolveFormat(), ResolveNumericValue(), GetWidth(), GetWeight(), HorizontalAlign.Center, VerticalAlign.Middle, default);
        }
    }

    protected override FormatMatch ResolveItemCore(HitTestArgs args)
    {
        return rect.Contains(args.Item()) ? new FormatMatch(this, args.Item(), null, 0.0) : null;
    }

    private Point2D GetCenter() => rect.Center();
}

internal sealed partial class RecordMapper
  : DataSeries<IDataPoint>
{
    protected override void InitializeBindings()
    {
        DataBinder<IDataPoint> binder = new DataBinder<IDataPoint>();
        binder.AddColumn(DataFieldX, double.NaN);
        binder.AddColumn(DataFieldY, double.NaN);
        binder.AddColumn(DataFieldSize, double.NaN);
        binder.AddColumn(DataFieldValue, double.NaN);
        binder.AddColumn<object>(DataFieldTag, null);
        System.Collections.Generic.List<IDataPoint> points = LocalPoints;
        System.Collections.IEnumerable source = GetSourceItems();
        bool missing = RecordMapper.MapperCache.Mapper == null;
        if (missing) {
            RecordMapper.MapperCache.Mapper = new System.Func<System.Collections.Generic.IList<object>, IDataPoint>(RecordMapper.MapperCache.Instance.CreatePoint);
        }

        binder.Fill(points, source, RecordMapper.MapperCache.Mapper);
    }

    [System.Serializable]
    private sealed partial class MapperCache
    {
        public static System.Func<System.Collections.Generic.IList<object>, IDataPoint> Mapper;
        public static readonly RecordMapper.MapperCache Instance = new RecordMapper.MapperCache();

        // A point from one record's field values, in the order of the bindings: x, y, size, value and tag.
        public IDataPoint CreatePoint(System.Collections.Generic.IList<object> values)
        {
            return new IDataPoint(System.Convert.ToDouble(values[0]), System.Convert.ToDouble(values[1]), System.Convert.ToDouble(values[2]), System.Convert.ToDouble(values[3]), values[4]);
        }
    }
}

public sealed class Registry
{
    private int level;
    public int LineSpacing = 4;
    public int CharSpacing = 4;
    public int Margin = 6;

    public Registry()
    {
    }

    public int GetLevel() => level;

    public void SetLevel(int value)
    {
        level = value;
    }
}

internal sealed class EnumNameConverter
  : CustomConverter
{
    private StringTransform namingStrategy;
    private bool allowIntegers = true;

    public EnumNameConverter()
    {
    }

    [System.Obsolete("StringEnumConverter(bool) is obsolete. Create a converter with StringEnumConverter(NamingStrategy, bool) instead.")]
    public EnumNameConverter(bool camelCase)
    {
        if (camelCase)
            SetNamingStrategy(new FlaggedStringFormatter());
    }

    public EnumNameConverter(StringTransform strategy, bool integersAllowed = true)
    {
        SetNamingStrategy(strategy);
        SetAllowIntegers(integersAllowed);
    }

    public EnumNameConverter(System.Type strategyType)
    {
        Guard.RequireNotNull(strategyType, StringTable.Lookup(1354071448));
        SetNamingStrategy(DelegateFactory.CreateInstanceOf(strategyType, null));
    }

    public EnumNameConverter(System.Type strategyType, object[] strategyArgs)
    {
        Guard.RequireNotNull(strategyType, StringTable.Lookup(1354071448));
        SetNamingStrategy(DelegateFactory.CreateInstanceOf(strategyType, strategyArgs));
    }

    public EnumNameConverter(System.Type strategyType, object[] strategyArgs, bool integersAllowed)
    {
        Guard.RequireNotNull(strategyType, StringTable.Lookup(1354071448));
        SetNamingStrategy(DelegateFactory.CreateInstanceOf(strategyType, strategyArgs));
        SetAllowIntegers(integersAllowed);
    }

    public bool IsCamelCase() => GetNamingStrategy() is FlaggedStringFormatter;

    public void SetCamelCase(bool value)
    {
        if (value) {
            if (!(GetNamingStrategy() is FlaggedStringFormatter))
                SetNamingStrategy(new FlaggedStringFormatter());
        }
        else {
            if (!(GetNamingStrategy() is FlaggedStringFormatter))
                return;

            SetNamingStrategy(null);
        }
    }

    public StringTransform GetNamingStrategy() => namingStrategy;

    public void SetNamingStrategy(StringTransform value)
    {
        namingStrategy = value;
    }

    public bool GetAllowIntegers() => allowIntegers;

    public void SetAllowIntegers(bool value)
    {
        allowIntegers = value;
    }

    public override void Write(JsonWriter writer, object value, JsonSerializer serializer)
    {
        if (value == null) {
            writer.WriteNull();
        }
        else {
            System.Enum enumValue = (System.Enum)value;

            if (EnumHelper.TryToEnumName(enumValue.GetType(), value, GetNamingStrategy(), out string enumName))
                writer.WriteValue(enumName);
            else if (!GetAllowIntegers())
                throw CodedException.Wrap(null, writer.Path, MessageFormatter.FormatWith(StringTable.Lookup(1354071425), System.Globalization.CultureInfo.InvariantCulture, enumValue.ToString(StringTable.Lookup(1354071385))), null);
            else
                writer.WriteValue(value);
        }
    }

    public override object Read(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.Null) {
            if (!ReflectionHelper3.IsNullableType(objectType))
                throw CodedException.Wrap(reader, MessageFormatter.FormatWith(StringTable.Lookup(1354068593), System.Globalization.CultureInfo.InvariantCulture, objectType));

            return null;
        }

        bool isNullable = ReflectionHelper3.IsNullableType(objectType);
        System.Type enumType = isNullable ? System.Nullable.GetUnderlyingType(objectType) : objectType;

        try {
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.String) {
                string text = reader.GetValue()?.ToString();
                return MessageFormatter.IsNullOrEmpty(text) && isNullable ? null : EnumHelper.Parse(enumType, GetNamingStrategy(), text, !GetAllowIntegers());
            }

            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.Integer) {
                return GetAllowIntegers() ? ConvertHelper.ConvertOrCast(reader.GetValue(), System.Globalization.CultureInfo.InvariantCulture, enumType)
                    : throw CodedException.Wrap(reader, MessageFormatter.FormatWith(StringTable.Lookup(1354071425), System.Globalization.CultureInfo.InvariantCulture, reader.GetValue()));
            }
        }
        catch (System.Exception ex) {
            throw CodedException.Wrap(reader, MessageFormatter.FormatWith(StringTable.Lookup(1354071377), System.Globalization.CultureInfo.InvariantCulture, NameHelper.Describe(reader.GetValue()), objectType), ex);
        }

        throw CodedException.Wrap(reader, MessageFormatter.FormatWith(StringTable.Lookup(1354071329), System.Globalization.CultureInfo.InvariantCulture, reader.GetTokenType()));
    }

    public override bool CanConvert(System.Type objectType) => ReflectionHelper.IsEnumType(ReflectionHelper3.IsNullableType(objectType) ? System.Nullable.GetUnderlyingType(objectType)
        : objectType);
}

internal sealed partial class NameFilter
  : ChartComponent
{
    internal System.Collections.Generic.List<string> Names;

    public NameFilter(System.Collections.Generic.List<string> names)
    {
        Names = names;
    }

    public override System.Collections.Generic.IEnumerable<Node2> Filter(Node2 root, System.Collections.Generic.IEnumerable<Node2> current, bool errorWhenNoMatch) => new NameFilterState(-2)
    {
        Owner = this,
        Source = current,
        ErrorWhenNoMatch = errorWhenNoMatch
    };

    [System.Serializable]
    private sealed class DelegateCache
    {
        public static System.Func<string, string> Converter;
        public static readonly DelegateCache Instance = new DelegateCache();
    }
}

internal sealed class CustomNamingStrategy
  : StringTransform
{
    public CustomNamingStrategy(bool compact, bool selected)
    {
        IsCompact = compact;
        IsSelected = selected;
    }

    public CustomNamingStrategy(bool compact, bool selected, bool expanded)
      : this(compact, selected)
    {
        IsExpanded = expanded;
    }

    protected override string Format(string name) => MessageFormatter.ConvertName(name);
}

internal class ArcMetrics
  : Axis
{
    private double startAngle;
    private double endAngle;

    public ArcMetrics()
    {
        SetPosition(AxisPosition.None);
        SetCapStyle(Alignment3.Round);
        SetIsPanEnabled(false);
        SetIsZoomEnabled(false);
        SetMajorGridlineStyle(Alignment.Default);
        SetMinorGridlineStyle(Alignment.Default);
        SetStartAngle(0.0);
        SetEndAngle(360.0);
    }

    public double GetStartAngle() => startAngle;

    public void SetStartAngle(double value)
    {
        startAngle = value;
    }

    public double GetEndAngle() => endAngle;

    public void SetEndAngle(double value)
    {
        endAngle = value;
    }

    public override void GetTickValues(out System.Collections.Generic.IList<double> majorLabelValues, out System.Collections.Generic.IList<double> majorTickValues, out System.Collections.Generic.IList<double> minorTickValues)
    {
        double minimum = GetStartAngle() / GetScale();
        double maximum = GetEndAngle() / GetScale();
        minorTickValues = CreateTickValues(minimum, maximum, GetActualMinorStep(), 1000);
        majorTickValues = CreateTickValues(minimum, maximum, GetActualMajorStep(), 1000);
        majorLabelValues = CreateTickValues(GetActualMinimum(), GetActualMaximum(), GetActualMajorStep(), 1000);
    }

    public override DoublePoint ToGeographic(double x, double y, Element3 other) => throw new System.InvalidOperationException(StringTable.Lookup(1354101764));

    public override bool SupportsNumbers() => false;

    public override void Render(RenderContext rc, int pass)
    {
        RenderContext context = rc;
        ArcMetrics axis = this;
        new CircleLayerRenderer(context, GetHost()).Render(axis, pass);
    }

    public override Point2D ToScreen(double x, double y, Element3 other) => throw new System.InvalidOperationException(StringTable.Lookup(1354101764));

    internal override void FitToBounds(Bounds bounds)
    {
        double scale;
        double left = bounds.Left();
        double right = bounds.Right();
        double top = bounds.Top();
        double bottom = bounds.Bottom();
        SetScreenMin(new Point2D(left, bottom));
        SetScreenMax(new Point2D(right, top));
        scale = (GetEndAngle() - GetStartAngle()) / (GetActualMaximum() - GetActualMinimum());
        double offset = GetActualMinimum() - GetStartAngle() / scale;
        SetTransform(scale, offset);
    }
}
