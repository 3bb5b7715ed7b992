/*
 * Drives a pulse-current device over a command channel. Settings objects for the square and
 * trapezoid waveforms check and hold times and current, and ProgramWaveform packs the chosen mode
 * and its settings into one SLAM command. OnMessageReceived decodes each device reply by its first
 * byte into fields, sweep frames and events. A sweep runs as a loop: each MANUAL_STEP reply
 * records a frame and marks a step pending, and AdvanceSweep, called at once or by a caller when
 * the sweep is manual, requests the next step. OnUpdate sends REQUEST_INFO at most once a second,
 * which refreshes the scale factor that ComputeMeanOutput and ComputePulseCharge multiply by.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using UnitsNet;

public sealed partial class PulseGenerator : DeviceBase, IPulseDevice
{
    /// <summary>
    /// IPulseDevice.OutDigits and InDigits hand out these same array instances, so a caller that
    /// writes into one changes it for every generator.
    /// </summary>
    private static readonly byte[] OutDigits;
    private static readonly byte[] InDigits;

    /// <summary>
    /// Filled once by the static constructor. RiseTime accepts only an exact match from this array,
    /// and RiseTimeConverter offers exactly these entries. Entry i is built from 266 × 2^i ns, the
    /// number ComputeCode(i) returns.
    /// </summary>
    internal static string[] riseTimeNames;

    /// <summary>
    /// Gates OnUpdate's polling as a whole; enabled is checked only after it.
    /// </summary>
    internal bool pollingEnabled;

    /// <summary>
    /// Together these throttle RequestInfo to one REQUEST_INFO per 1000 ms of
    /// Environment.TickCount. infoRequested only skips the check on the very first call.
    /// </summary>
    private bool infoRequested;
    private int lastInfoRequestTick;

    /// <summary>
    /// BuildPulseSegments fills this list with (ticks, offset) pairs. The off part comes first,
    /// then the on part, each split into pieces of at most 60000 / Multiplier ticks. The first
    /// piece of each part carries Width / 2 as its offset, and the rest carry 0.
    /// </summary>
    private List<ValueTuple<int, int>> segments;

    public List<ValueTuple<double, double, double, double>> Samples;
    public int SampleIndex;
    public List<byte> Received;

    /// <summary>
    /// Default timing, used until a REQUEST_DEVICE_INFO reply replaces it. The constructor derives
    /// MinSegment from these defaults: 900 / 8 + 1 = 113.
    /// </summary>
    public int Period = 900;
    public int Multiplier = 8;
    public int MinSegment;
    /// <summary>
    /// Ramp width in ticks. The RiseTime setter sets it to 2^(index + 3), which is 8 for the first
    /// choice. ProgramWaveform sends it for trapezoids.
    /// </summary>
    public int Width = 8;
    public bool Building;
    /// <summary>
    /// Total ticks as BuildPulseSegments computes them, before the off count is subtracted from the
    /// on part.
    /// </summary>
    public int ComputedPulses;

    /// <summary>
    /// Starts at 2 and is replaced by the first float of each REQUEST_INFO reply.
    /// </summary>
    private double scaleFactor = 2d;
    private double maxLevel;
    private double minLevel;
    private double offsetLevel;
    private double rangeLevel;
    private double baseLevel;

    /// <summary>
    /// Starts as exactly Ready. OnChannelChanged and OnStopped OR flags into it, and after that
    /// ProgramWaveform's equality test with Ready fails.
    /// </summary>
    private StatusFlags status = StatusFlags.Ready;
    /// <summary>
    /// ProgramWaveform sets this only after its command is sent. The settings objects read it to
    /// decide whether a change goes to the device at once.
    /// </summary>
    private WaveformMode waveform;

    private EventHandler<EventArgs> channelChanged;
    private EventHandler<EventArgs> stopped;
    private EventHandler<int> progress;
    private EventHandler<EventArgs> reset;
    private EventHandler<EventArgs> manualStepped;
    private EventHandler<ErrorCodes> errorRaised;
    private EventHandler<ValueTuple<ChannelInfo, int>> channelReported;
    private EventHandler<EventArgs> finished;

    /// <summary>
    /// Set when a MANUAL_STEP frame arrives and cleared by AdvanceSweep, so each frame allows one
    /// advance. Extra calls return without sending.
    /// </summary>
    private bool stepPending;
    /// <summary>
    /// ProgramWaveform resets this to 0 for a sweep. Each MANUAL_STEP reply overwrites it with the
    /// index it carries, and AdvanceSweep increments it before asking for the next step.
    /// </summary>
    private int sweepIndex;

    public SweepScanner Sweeper;

    private SquareSettings squareSettings;
    private TrapezoidSettings trapezoidSettings;

    /// <summary>
    /// While this keeps default(DateTime), the value DateTime.TryParse writes on failure, comparing
    /// buildTimestamp with it tells whether the constructor parsed a build timestamp.
    /// </summary>
    public static DateTime UnsetTime;

    /// <summary>
    /// Inclusive bounds that the OnTime and OffTime setters of both settings objects enforce. Both
    /// settings objects start at the two minimums.
    /// </summary>
    private static readonly UnitsNet.Duration OnTimeMinimum;
    private static readonly UnitsNet.Duration OnTimeMaximum;
    private static readonly UnitsNet.Duration OffTimeMinimum;
    private static readonly UnitsNet.Duration OffTimeMaximum;

    /// <summary>
    /// The time ranges the settings' descriptions give (on 7.5 us to 100 ms, off 1.5 us to 10 s);
    /// the rise times a trapezoid offers, one for each ramp width 2^(i + 3) that index i selects:
    /// half that width in ticks of the multiplied clock, 266 ns times 2^i as ComputeCode gives them
    /// for its 11 codes; and the order in which the three interleaved channels of a snapshot are
    /// taken.
    /// </summary>
    static PulseGenerator()
    {
        OnTimeMinimum = UnitsNet.Duration.FromNanoseconds(7500);
        OnTimeMaximum = UnitsNet.Duration.FromMilliseconds(100);
        OffTimeMinimum = UnitsNet.Duration.FromNanoseconds(1500);
        OffTimeMaximum = UnitsNet.Duration.FromSeconds(10);
        riseTimeNames = new string[11];
        for (int index = 0; index < riseTimeNames.Length; index++)
        {
            // 266 << index doubles with each step: 266, 532, and so on up to 266 << 10 = 272384
            // ns.
            riseTimeNames[index] = UnitsNet.Duration.FromNanoseconds(266 << index).ToString();
        }
        OutDigits = new byte[] { 0, 1, 2 };
        InDigits = new byte[] { 0, 1, 2 };
    }

    /// <summary>
    /// MinSegment is computed once, here, from the default Period and Multiplier. Each settings
    /// constructor reads this generator's MinCurrent and logs its limits as it is built.
    /// </summary>
    public PulseGenerator(DeviceHost host) : base(host)
    {
        MinSegment = Period / Multiplier + 1;
        Sweeper = new SweepScanner(this);
        GetSquareSettings(new SquareSettings(this));
        GetTrapezoidSettings(new TrapezoidSettings(this));
        // String descriptors 4 and 5 supply the build date and time. They are joined with a
        // looked-up separator for parsing, and joined again, with spaces and colons turned into
        // dashes, for the display name.
        SetBuildDate(host.GetStringDescriptor(4));
        SetBuildTime(host.GetStringDescriptor(5));

        // If the parse fails, buildTimestamp becomes default(DateTime). While UnsetTime also holds
        // that value, RequestDeviceInfo then throws and trapezoid commands leave out the
        // multiplier field.
        DateTime.TryParse(GetBuildDate() + StringTable.Lookup(1354052743) + GetBuildTime(), out buildTimestamp);

        SetDisplayName(StringTable.Lookup(1354061791) + GetBuildDate().Replace(' ', '-') + StringTable.Lookup(1354043310) + GetBuildTime().Replace(':', '-'));

        // Characters 4 and 5 of string descriptor 3 select the model code. A descriptor shorter
        // than six characters makes Substring throw ArgumentOutOfRangeException, and an unknown
        // pair gives -1.
        string text = host.GetStringDescriptor(3).Substring(4, 2);
        int range;
        if (text == StringTable.Lookup(1354049674))
        {
            range = 2;
        }
        else if (text == StringTable.Lookup(1354049652))
        {
            range = 20;
        }
        else if (text == StringTable.Lookup(1354049638))
        {
            range = 200;
        }
        else if (text == StringTable.Lookup(1354049631))
        {
            range = 1000;
        }
        else
        {
            range = -1;
        }
        SetModelCode(range);
        // Both flags start on, so OnUpdate polls from the first update.
        enabled = true;
        pollingEnabled = true;
    }

    /// <summary>
    /// Each value here has a public getter and a protected setter. OnMessageReceived feeds these
    /// setters from a REQUEST_INFO reply, one float each, in declaration order.
    /// </summary>
    public double ScaleFactor()
    {
        return scaleFactor;
    }

    protected void ScaleFactor(double value)
    {
        scaleFactor = value;
    }

    public double MaxLevel()
    {
        return maxLevel;
    }

    protected void MaxLevel(double value)
    {
        maxLevel = value;
    }

    public double MinLevel()
    {
        return minLevel;
    }

    protected void MinLevel(double value)
    {
        minLevel = value;
    }

    public double OffsetLevel()
    {
        return offsetLevel;
    }

    protected void OffsetLevel(double value)
    {
        offsetLevel = value;
    }

    public double RangeLevel()
    {
        return rangeLevel;
    }

    protected void RangeLevel(double value)
    {
        rangeLevel = value;
    }

    public double BaseLevel()
    {
        return baseLevel;
    }

    protected void BaseLevel(double value)
    {
        baseLevel = value;
    }

    public StatusFlags Status()
    {
        return status;
    }

    protected void Status(StatusFlags value)
    {
        status = value;
    }

    public WaveformMode Waveform()
    {
        return waveform;
    }

    protected void Waveform(WaveformMode value)
    {
        waveform = value;
    }

    /// <summary>
    /// Adds handler without a lock. It combines against the value it read, and retries whenever
    /// CompareExchange finds that another thread changed the field in the meantime, so no
    /// concurrent subscription is lost. A null handler leaves the list as it was.
    /// </summary>
    private static void Subscribe<T>(ref EventHandler<T> field, EventHandler<T> handler)
    {
        EventHandler<T> current = field;
        EventHandler<T> previous;
        do
        {
            previous = current;
            EventHandler<T> combined = (EventHandler<T>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref field, combined, previous);
        } while (current != previous);
    }

    /// <summary>
    /// Uses the same retry loop as Subscribe. Delegate.Remove takes out the last occurrence of
    /// handler and leaves the list unchanged when handler is absent. Removing the only handler
    /// leaves null.
    /// </summary>
    private static void Unsubscribe<T>(ref EventHandler<T> field, EventHandler<T> handler)
    {
        EventHandler<T> current = field;
        EventHandler<T> previous;
        do
        {
            previous = current;
            EventHandler<T> remaining = (EventHandler<T>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref field, remaining, previous);
        } while (current != previous);
    }

    /// <summary>
    /// Each Add and Remove pair serves one handler field. The On methods, OnMessageReceived and
    /// AdvanceSweep raise them.
    /// </summary>
    public void AddChannelChanged(EventHandler<EventArgs> handler) => Subscribe(ref channelChanged, handler);

    public void RemoveChannelChanged(EventHandler<EventArgs> handler) => Unsubscribe(ref channelChanged, handler);

    public void AddStopped(EventHandler<EventArgs> handler) => Subscribe(ref stopped, handler);

    public void RemoveStopped(EventHandler<EventArgs> handler) => Unsubscribe(ref stopped, handler);

    public void AddProgress(EventHandler<int> handler) => Subscribe(ref progress, handler);

    public void RemoveProgress(EventHandler<int> handler) => Unsubscribe(ref progress, handler);

    public void AddReset(EventHandler<EventArgs> handler) => Subscribe(ref reset, handler);

    public void RemoveReset(EventHandler<EventArgs> handler) => Unsubscribe(ref reset, handler);

    public void AddManualStepped(EventHandler<EventArgs> handler) => Subscribe(ref manualStepped, handler);

    public void RemoveManualStepped(EventHandler<EventArgs> handler) => Unsubscribe(ref manualStepped, handler);

    public void AddErrorRaised(EventHandler<ErrorCodes> handler) => Subscribe(ref errorRaised, handler);

    public void RemoveErrorRaised(EventHandler<ErrorCodes> handler) => Unsubscribe(ref errorRaised, handler);

    public void AddChannelReported(EventHandler<ValueTuple<ChannelInfo, int>> handler) => Subscribe(ref channelReported, handler);

    public void RemoveChannelReported(EventHandler<ValueTuple<ChannelInfo, int>> handler) => Unsubscribe(ref channelReported, handler);

    public void AddFinished(EventHandler<EventArgs> handler) => Subscribe(ref finished, handler);

    public void RemoveFinished(EventHandler<EventArgs> handler) => Unsubscribe(ref finished, handler);

    /// <summary>
    /// OnUpdate checks this after pollingEnabled; false stops the periodic REQUEST_INFO.
    /// </summary>
    public bool Enabled()
    {
        return enabled;
    }

    public void Enabled(bool value)
    {
        enabled = value;
    }

    public int SweepIndex()
    {
        return sweepIndex;
    }

    protected void SweepIndex(int value)
    {
        sweepIndex = value;
    }

    int IPulseDevice.CurrentSweepIndex() => SweepIndex();

    public SquareSettings GetSquareSettings()
    {
        return squareSettings;
    }

    /// <summary>
    /// These protected setters keep their Get names. The constructor installs the settings objects
    /// through them.
    /// </summary>
    protected void GetSquareSettings(SquareSettings value)
    {
        squareSettings = value;
    }

    public TrapezoidSettings GetTrapezoidSettings()
    {
        return trapezoidSettings;
    }

    protected void GetTrapezoidSettings(TrapezoidSettings value)
    {
        trapezoidSettings = value;
    }

    public void ResetDevice()
    {
        SendCommand(Command.RESET_DEVICE);
    }

    /// <summary>
    /// Throws NotSupportedException when no build timestamp was parsed. Otherwise the
    /// REQUEST_DEVICE_INFO reply updates Period and Multiplier.
    /// </summary>
    public void RequestDeviceInfo()
    {
        if (buildTimestamp == UnsetTime)
        {
            throw new NotSupportedException();
        }
        SendCommand(Command.REQUEST_DEVICE_INFO);
    }

    public void EnableParallel()
    {
        SendCommand(Command.ENABLE_PARALLEL);
    }

    /// <summary>
    /// Splits the tick count 1.2e8 / (Multiplier × OnTime in ns) into off and on segments for
    /// ComputeMeanOutput. If either part falls below MinSegment, it throws ArgumentException after
    /// the Clear, which leaves the list empty.
    /// </summary>
    public void BuildPulseSegments()
    {
        Building = false;

        int halfWidth = Width / 2;
        // Longest segment allowed: 60000 / 8 = 7500 ticks with the default multiplier.
        int maxSegment = 60000 / Multiplier;

        if (segments == null)
        {
            segments = new List<ValueTuple<int, int>>();
        }
        segments.Clear();
        double clock = 1.2e+08;
        double multiplier = Multiplier;
        // The result is truncated to int. With the default multiplier and the minimum on time,
        // 1.2e8 / (8 × 7500) = 2000.
        int onPart = ComputedPulses = (int)(clock / (multiplier * GetTrapezoidSettings().OnTime.Nanoseconds));

        double pulses = onPart;
        // The off count is that count times the off share of the period: 2000 × 1500 / (7500 + 1500)
        // = 333. The subtraction below leaves the on part as what remains.
        int offPart = (int)(pulses * (GetTrapezoidSettings().OffTime.Nanoseconds / (GetTrapezoidSettings().OnTime.Nanoseconds + GetTrapezoidSettings().OffTime.Nanoseconds)));
        // In that example 1667 on ticks remain, and with MinSegment 113 both parts pass the check
        // below.
        onPart -= offPart;
        if (onPart < MinSegment || offPart < MinSegment)
        {
            throw new ArgumentException();
        }
        int boundary, remaining;
        // Emits the off part in pieces of at most maxSegment. A remainder below MinSegment borrows
        // MinSegment ticks from the piece before it, so 7550 off ticks give 7387 and 163 rather
        // than 7500 and 50. The check above keeps this borrow from happening on the first pass.
        do
        {
            if (offPart < MinSegment)
            {
                ValueTuple<int, int> last = segments[segments.Count - 1];
                last.Item1 -= MinSegment;
                segments[segments.Count - 1] = last;
                offPart += MinSegment;
            }

            segments.Add(new ValueTuple<int, int>(offPart > maxSegment ? maxSegment : offPart, segments.Count >= 1 ? 0 : halfWidth));
            remaining = offPart - maxSegment;
            offPart = remaining;
        } while (remaining > 0);

        // boundary marks the first on piece, the only piece in the second loop that gets the Width
        // / 2 offset.
        boundary = segments.Count;
        do
        {
            // This cannot fire on the first pass, because onPart was already checked against
            // MinSegment. On later passes it borrows from the previous on piece and never from the
            // off part.
            if (onPart < MinSegment)
            {
                ValueTuple<int, int> last = segments[segments.Count - 1];
                last.Item1 -= MinSegment;
                segments[segments.Count - 1] = last;
                onPart += MinSegment;
            }

            segments.Add(new ValueTuple<int, int>(onPart > maxSegment ? maxSegment : onPart, segments.Count != boundary ? 0 : halfWidth));
            remaining = onPart - maxSegment;
            onPart = remaining;
        } while (remaining > 0);
    }

    /// <summary>
    /// Packs mode and its settings into one SLAM command and records the mode once it is sent. It
    /// returns false without sending when the status is not exactly Ready, or when the sweep
    /// settings report state 1; the using block disposes the buffer on those paths too.
    /// WaveformMode.None sends only the mode.
    /// </summary>
    public bool ProgramWaveform(WaveformMode mode)
    {
        UnitsNet.ElectricCurrent current;
        UnitsNet.Duration on;
        UnitsNet.Duration off;
        if (Status() != StatusFlags.Ready)
        {
            return false;
        }
        using (CommandBuffer buffer = CreateCommand(Command.SLAM))
        {
            buffer.WriteEnumAsInt32(mode);
            switch (mode)
            {
                case WaveformMode.Square:
                    on = GetSquareSettings().OnTime;
                    // 8.333… ns is one tick of the 120 MHz clock, so a 7500 ns on time goes out as
                    // 900 ticks and 1500 ns off as 180. The current follows in milliamperes, then
                    // a trailing 0.
                    buffer.WriteDoubleAsInt32(on.Nanoseconds / 8.333333333333334);
                    off = GetSquareSettings().OffTime;
                    buffer.WriteDoubleAsInt32(off.Nanoseconds / 8.333333333333334);
                    current = GetSquareSettings().Current;
                    buffer.WriteDoubleAsInt32(current.Milliamperes);
                    buffer.WriteInt32(0);
                    break;
                case WaveformMode.Trapezoid:
                    buffer.WriteBool(GetTrapezoidSettings().SingleShot);
                    // The multiplier field is present only when a build timestamp was parsed, so
                    // the layout after the SingleShot flag depends on it.
                    if (buildTimestamp > UnsetTime)
                    {
                        buffer.WriteInt64AsInt32(Multiplier);
                    }

                    buffer.WriteInt64(Width);
                    on = GetTrapezoidSettings().OnTime;
                    // Trapezoid ticks are Multiplier times longer. With Multiplier 8 one tick is
                    // 66.67 ns, so 7500 ns becomes 112.5 before WriteDoubleAsInt32 turns it into
                    // an int.
                    buffer.WriteDoubleAsInt32(on.Nanoseconds / (Multiplier * 1e+09 / 1.2e+08));
                    off = GetTrapezoidSettings().OffTime;
                    buffer.WriteDoubleAsInt32(off.Nanoseconds / (Multiplier * 1e+09 / 1.2e+08));
                    current = GetTrapezoidSettings().Current;
                    buffer.WriteDoubleAsInt32(current.Milliamperes);
                    break;
                case WaveformMode.TestPattern:
                    buffer.WriteBool(GetTrapezoidSettings().SingleShot);
                    break;
                case WaveformMode.Sweep:
                    // A sweep whose settings report state 1 is refused without sending. Otherwise
                    // the scanner and the index restart at 0 before the sweep settings are
                    // appended.
                    if (Sweeper.SweepSettings.State() == 1)
                    {
                        return false;
                    }

                    Sweeper.Reset();
                    SweepIndex(0);
                    Sweeper.SweepSettings.AppendTo(buffer);
                    break;
            }

            // Waveform is recorded only after SendCommand returns. If SendCommand throws, the previous
            // mode is kept.
            SendCommand(buffer);
            Waveform(mode);
            return true;
        }
    }

    /// <summary>
    /// Uses the same comparison as RequestDeviceInfo and the multiplier test in ProgramWaveform.
    /// </summary>
    bool IPulseDevice.HasBuildTimestamp() => buildTimestamp > UnsetTime;

    bool IPulseDevice.SupportsEnable() => true;

    bool IPulseDevice.SupportsReset() => true;

    bool IPulseDevice.SupportsDeviceInfo() => true;

    bool IPulseDevice.SupportsParallel() => false;

    bool IPulseDevice.IsSweeping() => Waveform() == WaveformMode.Sweep;

    bool IPulseDevice.IsActive() => Waveform() != WaveformMode.None;

    /// <summary>
    /// The same 120 MHz clock that BuildPulseSegments and the tick conversions in ProgramWaveform
    /// and SquareSettings use.
    /// </summary>
    float IPulseDevice.ClockFrequency() => 1.2e+08f;

    int IPulseDevice.SweepPulseCount() => Sweeper.SweepSettings.PulseCount;

    /// <summary>
    /// Also the number of samples per channel that OnMessageReceived reads from each MANUAL_STEP
    /// reply.
    /// </summary>
    int IPulseDevice.MaxCode() => 4096;

    double IPulseDevice.TimeBase() => 625d;

    byte[] IPulseDevice.OutDigits() => OutDigits;

    byte[] IPulseDevice.InDigits() => InDigits;

    /// <summary>
    /// These limits are parsed from localized text on every call. MinCurrent and MaxCurrent bound
    /// the Current setters, and MinCurrent is the starting current of both settings objects.
    /// </summary>
    UnitsNet.Frequency IPulseDevice.MaxFrequency()
    {
        return UnitsNet.Frequency.Parse(LocalizedText.GetText11());
    }

    UnitsNet.Frequency IPulseDevice.StandardFrequency()
    {
        return UnitsNet.Frequency.Parse(LocalizedText.GetText04());
    }

    UnitsNet.Ratio IPulseDevice.MaxDutyRatio()
    {
        return UnitsNet.Ratio.Parse(LocalizedText.GetText09());
    }

    UnitsNet.Ratio IPulseDevice.StandardDutyRatio()
    {
        return UnitsNet.Ratio.Parse(LocalizedText.GetText02());
    }

    UnitsNet.Duration IPulseDevice.MaxPulseDuration()
    {
        return UnitsNet.Duration.Parse(LocalizedText.GetText10());
    }

    UnitsNet.Duration IPulseDevice.StandardPulseDuration()
    {
        return UnitsNet.Duration.Parse(LocalizedText.GetText03());
    }

    UnitsNet.ElectricCurrent IPulseDevice.MinCurrent()
    {
        return UnitsNet.ElectricCurrent.Parse(LocalizedText.GetText08());
    }

    UnitsNet.ElectricCurrent IPulseDevice.MaxCurrent()
    {
        return UnitsNet.ElectricCurrent.Parse(LocalizedText.GetText01());
    }

    UnitsNet.ElectricCurrent IPulseDevice.StandardCurrent()
    {
        return UnitsNet.ElectricCurrent.Parse(LocalizedText.GetText12());
    }

    /// <summary>
    /// Rebuilds the segments and weights each one by its share of the total ticks. Offsets add up
    /// into position, but lengths do not. For non-negative positions, a position in the upper half
    /// of Width adds position % Width / (Width / 2) of the share, and one in the lower half
    /// subtracts that amount.
    /// </summary>
    public double ComputeMeanOutput(int count)
    {
        double mean = 0d;
        double position = 0d;
        BuildPulseSegments();
        int total = 0;

        for (var index = 0; index < segments.Count; index++)
        {
            total += segments[index].Item1;
        }

        // With Width 8 and segments (333, 4) and (1667, 4), position is 4 and then 8. The off
        // piece adds 1 × 333 / 2000 and the on piece adds 0, so the mean is 0.1665.
        foreach ((int length, int offset) in segments)
        {
            position += offset;
            if (position % Width >= Width / 2)
            {
                mean += (float)(position % Width) / (Width / 2) * (length / (float)total);
            }
            else
            {
                mean += (float)(position % Width - position % (Width / 2) * 2d) / (Width / 2) * (length / (float)total);
            }
        }
        // With the starting scale factor this is 0.1665 × count × 2 = 0.333 × count.
        return mean * count * ScaleFactor();
    }

    /// <summary>
    /// Returns scale factor × current in amperes × on / (on + off). With scale 2, 10 A, 7500 ns on
    /// and 1500 ns off: 2 × 10 × 7500 / 9000 = 16.67. Modes other than Square and Trapezoid give 0.
    /// </summary>
    public double ComputePulseCharge(WaveformMode mode)
    {
        switch (mode)
        {
            case WaveformMode.Square:
                {
                    double factor = ScaleFactor();
                    UnitsNet.ElectricCurrent current = GetSquareSettings().Current;
                    double charge = factor * current.Amperes;
                    UnitsNet.Duration onTime = GetSquareSettings().OnTime;
                    double nanoseconds = onTime.Nanoseconds;
                    onTime = GetSquareSettings().OnTime;
                    double nanoseconds2 = onTime.Nanoseconds;
                    onTime = GetSquareSettings().OffTime;
                    return charge * (nanoseconds / (nanoseconds2 + onTime.Nanoseconds));
                }
            case WaveformMode.Trapezoid:
                {
                    double factor = ScaleFactor();
                    UnitsNet.ElectricCurrent current2 = GetTrapezoidSettings().Current;
                    double charge2 = factor * current2.Amperes;
                    UnitsNet.Duration duration = GetTrapezoidSettings().OnTime;
                    double nanoseconds3 = duration.Nanoseconds;
                    duration = GetTrapezoidSettings().OnTime;
                    double nanoseconds4 = duration.Nanoseconds;
                    duration = GetTrapezoidSettings().OffTime;
                    return charge2 * (nanoseconds3 / (nanoseconds4 + duration.Nanoseconds));
                }
            default:
                return 0d;
        }
    }

    /// <summary>
    /// Accepts 0 to 10, the 11 rise-time choices, and returns 266 × 2^value, the nanosecond count
    /// that riseTimeNames[value] was built from. For example, 3 gives 2128.
    /// </summary>
    public int ComputeCode(int value)
    {
        if (value < 0 || value > 10)
        {
            throw new ArgumentException(string.Format(StringTable.Lookup(1354061570), 11), StringTable.Lookup(1354061007));
        }
        return (int)Math.Pow(2d, value) * 266;
    }

    /// <summary>
    /// Returns 2^(value + 3), the Width that the RiseTime setter stores for the same index: 0 gives
    /// 8 and 10 gives 8192.
    /// </summary>
    public int ComputeCodeOffset(int value)
    {
        if (value < 0 || value > 10)
        {
            throw new ArgumentException(string.Format(StringTable.Lookup(1354061570), 11), StringTable.Lookup(1354060994));
        }
        return (int)Math.Pow(2d, value + 3);
    }

    /// <summary>
    /// Returns silently within 1000 ms of the previous request, so OnUpdate can call it on every
    /// update.
    /// </summary>
    public void RequestInfo()
    {
        if (infoRequested && Environment.TickCount - lastInfoRequestTick < 1000)
        {
            return;
        }
        infoRequested = true;
        lastInfoRequestTick = Environment.TickCount;
        SendCommand(Command.REQUEST_INFO);
    }

    /// <summary>
    /// Both raisers OR their flag in rather than replacing the status, so Ready stays set alongside
    /// it. ?.Invoke reads the field once, so a concurrent Unsubscribe cannot leave null between the
    /// test and the call.
    /// </summary>
    private void OnChannelChanged()
    {
        Status(Status() | StatusFlags.Updated);
        channelChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnStopped()
    {
        Status(Status() | StatusFlags.Stopped);
        stopped?.Invoke(this, EventArgs.Empty);
    }

    private void OnProgress(int value)
    {
        progress?.Invoke(this, value);
    }

    /// <summary>
    /// One reply of the device a transfer; its first byte is the command it belongs to.
    /// REQUEST_INFO carries six floats, kept as the scale factor, the maximum, minimum, offset,
    /// range and base levels (the window shows the offset level as the seconds left and the range
    /// level as the waves given). REQUEST_DEVICE_INFO carries the period and multiplier of the
    /// device's timing. RESET_DEVICE tells that the device was reset. MANUAL_STEP tells that a step
    /// of the sweep is done, with its index and its samples, MaxCode() 12-bit values of each of the
    /// three channels, one channel after the other: the frame is recorded and the next step is
    /// pending, taken at once unless the sweep is manual. SLAM tells that a run ended by itself,
    /// with the ChannelInfo of what ran and an int. ENABLE_PARALLEL answers with an int, 0 when the
    /// parallel output is refused. INVALID refuses a command with its ErrorCodes.
    /// </summary>
    internal override void OnMessageReceived(object sender, ContextEventArgs e)
    {
        // Fields are read strictly in reply order. A command byte that matches no case is ignored,
        // and the rest of that reply stays unread.
        BinaryStreamReader reader = e.GetContext();
        // Reading the byte as sbyte lets 0xFF map to INVALID (-1); other values match Command as
        // they are.
        switch ((Command)(sbyte)reader.ReadByte())
        {
            case Command.REQUEST_INFO:
                ScaleFactor(reader.ReadSingle());
                MaxLevel(reader.ReadSingle());
                MinLevel(reader.ReadSingle());
                OffsetLevel(reader.ReadSingle());
                RangeLevel(reader.ReadSingle());
                BaseLevel(reader.ReadSingle());
                break;
            case Command.REQUEST_DEVICE_INFO:
                Period = reader.ReadInt32();
                Multiplier = reader.ReadInt32();
                break;
            case Command.RESET_DEVICE:
                reset?.Invoke(this, EventArgs.Empty);
                break;
            case Command.MANUAL_STEP:
                // The index comes first, then 3 × 4096 = 12288 sample values, read one channel
                // after another.
                SweepIndex(reader.ReadInt32());
                ushort[][] data = new ushort[3][];
                for (int channel = 0; channel < data.Length; channel++)
                {
                    data[channel] = new ushort[((IPulseDevice)this).MaxCode()];
                    for (int i = 0; i < data[channel].Length; i++)
                    {
                        data[channel][i] = reader.ReadUInt16();
                    }
                }
                Sweeper.RecordPoint(data);
                // This is set before manualStepped fires or AdvanceSweep runs, so a handler may
                // call AdvanceSweep and have it send the next step.
                stepPending = true;
                if (Sweeper.SweepSettings.Manual)
                {
                    manualStepped?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    // Automatic sweeps advance at once. AdvanceSweep raises manualStepped itself
                    // after sending, so handlers get the event in both modes.
                    AdvanceSweep();
                }
                break;
            case Command.SLAM:
                // The ChannelInfo is read before the int that follows it in the reply. Both go out
                // in one channelReported event, and then finished fires.
                ChannelInfo ended = (ChannelInfo)reader.ReadInt32();
                channelReported?.Invoke(this, (ended, reader.ReadInt32()));
                finished?.Invoke(this, EventArgs.Empty);
                break;
            case Command.ENABLE_PARALLEL:
                // Reported as ChannelInfo.Arduino, together with the int the device answered.
                channelReported?.Invoke(this, (ChannelInfo.Arduino, reader.ReadInt32()));
                break;
            case Command.INVALID:
                // The int is cast to ErrorCodes as it stands, so combined or unlisted values pass
                // through unchanged.
                errorRaised?.Invoke(this, (ErrorCodes)reader.ReadInt32());
                break;
        }
    }

    /// <summary>
    /// Polls only when both pollingEnabled and enabled are set. RequestInfo's throttle keeps this
    /// to one request a second, however often OnUpdate runs.
    /// </summary>
    internal override void OnUpdate()
    {
        if (!pollingEnabled)
        {
            return;
        }
        if (enabled)
        {
            RequestInfo();
        }
    }

    internal CommandBuffer CreateCommand(Command command)
    {
        return new CommandBuffer(command, 0);
    }

    /// <summary>
    /// Consumes the pending step. If the waveform is no longer Sweep, it sends WaveformMode.None
    /// through ProgramWaveform instead, which is refused while the status is not exactly Ready.
    /// Otherwise it increments the index and requests the next step.
    /// </summary>
    public void AdvanceSweep()
    {
        if (!stepPending)
        {
            return;
        }
        stepPending = false;

        if (Waveform() != WaveformMode.Sweep)
        {
            ProgramWaveform(WaveformMode.None);
            return;
        }

        int index = SweepIndex();
        SweepIndex(index + 1);
        SendCommand(Command.MANUAL_STEP);
        manualStepped?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Sends a command with no payload. The buffer is disposed after sending, or when SendCommand
    /// throws.
    /// </summary>
    internal void SendCommand(Command command)
    {
        using (CommandBuffer buffer = CreateCommand(command))
        {
            SendCommand(buffer);
        }
    }

    /// <summary>
    /// T chooses only the wire width, and value arrives as an int, so Int16 narrows it: 70000 goes
    /// out as 4464.
    /// </summary>
    internal void SendCommand<T>(Command command, int value)
    {
        using (CommandBuffer buffer = CreateCommand(command))
        {
            switch (Type.GetTypeCode(typeof(T)))
            {
                // Int16 is written as 16 bits and Int32 as 32. Any other type argument throws
                // ArgumentException before anything is transmitted.
                case TypeCode.Int16:
                    buffer.WriteInt16((short)value);
                    break;
                case TypeCode.Int32:
                    buffer.WriteInt32(value);
                    break;
                default:
                    throw new ArgumentException(StringTable.Lookup(1354049616), StringTable.Lookup(1354060981));
            }
            SendCommand(buffer);
        }
    }

    /// <summary>
    /// Type arguments other than UInt16 and UInt32 throw ArgumentException before anything is sent.
    /// </summary>
    internal void SendUnsignedCommand<T>(Command command, uint value)
    {
        using (CommandBuffer buffer = CreateCommand(command))
        {
            switch (Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.UInt16:
                    buffer.WriteUInt32(value);
                    break;
                case TypeCode.UInt32:
                    buffer.WriteUInt32(value);
                    break;
                default:
                    throw new ArgumentException(StringTable.Lookup(1354049616), StringTable.Lookup(1354060968));
            }
            SendCommand(buffer);
        }
    }

    public sealed partial class TrapezoidSettings
    {
        /// <summary>
        /// The generator whose limits, Width and waveform these settings read and write. Changes
        /// reach the device only through it.
        /// </summary>
        private readonly PulseGenerator parent;

        private UnitsNet.ElectricCurrent current;

        private bool singleShot;

        private UnitsNet.ElectricCurrent defaultCurrent = UnitsNet.ElectricCurrent.Parse(StringTable.Lookup(1354061335));

        private UnitsNet.Duration onTime = PulseGenerator.OnTimeMinimum;

        private UnitsNet.Duration offTime = PulseGenerator.OffTimeMinimum;

        private string riseTime = PulseGenerator.riseTimeNames[0];

        /// <summary>
        /// Starts at the device's MinCurrent, read when the settings are built, and then logs the
        /// limits.
        /// </summary>
        public TrapezoidSettings(PulseGenerator device)
        {
            parent = device;
            current = ((IPulseDevice)parent).MinCurrent();
            LogSettings();
        }

        [Category("Power")]
        [TypeConverter(typeof(CurrentConverter))]
        [DisplayName("Current")]
        [Description("Adjusts the current step size. \nMin: 5 A, Max: 500 A")]
        public UnitsNet.ElectricCurrent Current
        {
            get { return current; }
            set
            {
                // The range is inclusive, and a rejected value keeps the stored current. While
                // Trapezoid runs, the new value goes out as SET_CURRENT with fractions cut: 12.7
                // mA is sent as 12. Otherwise it waits for the next ProgramWaveform.
                if (value < ((IPulseDevice)parent).MinCurrent() || value > ((IPulseDevice)parent).MaxCurrent())
                {
                    throw new ArgumentException(
                        string.Format(StringTable.Lookup(1354061449), StringTable.Lookup(1354061374), ((IPulseDevice)parent).MinCurrent(), ((IPulseDevice)parent).MaxCurrent()),
                        StringTable.Lookup(1354061374));
                }

                current = value;
                if (parent.Waveform() == WaveformMode.Trapezoid)
                {
                    parent.SendUnsignedCommand<uint>(Command.SET_CURRENT, (uint)current.Milliamperes);
                }
            }
        }

        [TypeConverter(typeof(DurationConverter))]
        [Category("Time")]
        [Description("Sets the length of time the pulse is high. \nMin: 7.5 uS, Max: 100 mS")]
        [DisplayName("On Time")]
        public UnitsNet.Duration OnTime
        {
            get { return onTime; }
            set
            {
                // Trapezoid times are only stored here. They reach the device with the next
                // ProgramWaveform and shape BuildPulseSegments.
                if (value < PulseGenerator.OnTimeMinimum || value > PulseGenerator.OnTimeMaximum)
                {
                    throw new ArgumentException(
                        string.Format(StringTable.Lookup(1354061449), StringTable.Lookup(1354061356), PulseGenerator.OnTimeMinimum, PulseGenerator.OnTimeMaximum),
                        StringTable.Lookup(1354061356));
                }
                onTime = value;
            }
        }

        [DisplayName("Off Time")]
        [Category("Time")]
        [TypeConverter(typeof(DurationConverter))]
        [Description("Sets the length of time the pulse is low.  \nMin: 1.5 uS, Max: 10 S")]
        public UnitsNet.Duration OffTime
        {
            get { return offTime; }
            set
            {
                // An out-of-range value throws and leaves offTime unchanged.
                if (value < PulseGenerator.OffTimeMinimum || value > PulseGenerator.OffTimeMaximum)
                {
                    throw new ArgumentException(
                        string.Format(StringTable.Lookup(1354061449), StringTable.Lookup(1354061345), PulseGenerator.OffTimeMinimum, PulseGenerator.OffTimeMaximum),
                        StringTable.Lookup(1354061345));
                }
                offTime = value;
            }
        }

        [Description("PULSE RISE TIME")]
        [TypeConverter(typeof(RiseTimeConverter))]
        [Category("Time")]
        [DisplayName("Rise Time")]
        public string RiseTime
        {
            get
            {
                return riseTime;
            }
            set
            {
                // The index of the exact match sets Width: entry 0 gives 8 and entry 10 gives
                // 8192. Text that equals no entry throws with an empty message.
                RiseTimeSelection selection = new RiseTimeSelection();
                selection.Value = value;
                int index = Array.FindIndex(PulseGenerator.riseTimeNames, selection.Matches);
                if (index < 0)
                {
                    throw new ArgumentException(string.Empty, StringTable.Lookup(1354061316));
                }

                riseTime = selection.Value;
                parent.Width = (int)Math.Pow(2d, index + 3);
            }
        }

        /// <summary>
        /// ProgramWaveform writes this for Trapezoid and TestPattern; nothing is sent when it
        /// changes.
        /// </summary>
        [Category("Waveform")]
        [DefaultValue(false)]
        [DisplayName("Single Shot")]
        public bool SingleShot
        {
            get
            {
                return singleShot;
            }
            set
            {
                singleShot = value;
            }
        }

        /// <summary>
        /// Records each property's allowed range, with the current limits taken from the device and
        /// the time limits from localized text.
        /// </summary>
        public void LogSettings()
        {
            string key = StringTable.Lookup(1354061374);
            string format = UiText.CurrentLimitFormat();
            UnitsNet.ElectricCurrent limit = ((IPulseDevice)parent).MinCurrent();
            string minimum = limit.ToString();
            limit = ((IPulseDevice)parent).MaxCurrent();
            string text = ResourceLookup.FormatTwo(format, minimum, limit.ToString());
            Log.Record<TrapezoidSettings>(key, text);
            Log.Record<TrapezoidSettings>(StringTable.Lookup(1354061356), ResourceLookup.FormatTwo(UiText.OnTimeLimitFormat(), LocalizedText.GetText14(), LocalizedText.GetText06()));
            Log.Record<TrapezoidSettings>(StringTable.Lookup(1354061345), ResourceLookup.FormatTwo(UiText.OffTimeLimitFormat(), LocalizedText.GetText13(), LocalizedText.GetText05()));
            Log.Record<TrapezoidSettings>(StringTable.Lookup(1354061823), ResourceLookup.FormatTwo(UiText.RiseTimeLimitFormat(), LocalizedText.GetText15(), LocalizedText.GetText07()));
            Log.Record<TrapezoidSettings>(StringTable.Lookup(1354061806), UiText.SingleShotHint());
        }

        internal sealed partial class RiseTimeSelection
        {
            /// <summary>
            /// Holds the text being looked for. Matches compares it with ordinal string equality,
            /// so case and spacing must match exactly.
            /// </summary>
            public string Value;

            public bool Matches(string name)
            {
                return name == Value;
            }
        }
    }

    public sealed partial class SquareSettings
    {
        private readonly PulseGenerator parent;

        private UnitsNet.ElectricCurrent current;

        private UnitsNet.ElectricCurrent offsetCurrent = UnitsNet.ElectricCurrent.Zero;

        private UnitsNet.Duration onTime = PulseGenerator.OnTimeMinimum;

        private UnitsNet.Duration offTime = PulseGenerator.OffTimeMinimum;

        /// <summary>
        /// Starts at MinCurrent and the minimum on and off times, as the trapezoid settings do.
        /// </summary>
        public SquareSettings(PulseGenerator device)
        {
            parent = device;
            current = ((IPulseDevice)parent).MinCurrent();
            LogSettings();
        }

        /// <summary>
        /// The limits of the current, on and off times, as the trapezoid settings log theirs.
        /// </summary>
        public void LogSettings()
        {
            Log.Record<SquareSettings>(StringTable.Lookup(1354061374), ResourceLookup.FormatTwo(UiText.CurrentLimitFormat(), ((IPulseDevice)parent).MinCurrent().ToString(), ((IPulseDevice)parent).MaxCurrent().ToString()));
            Log.Record<SquareSettings>(StringTable.Lookup(1354061356), ResourceLookup.FormatTwo(UiText.OnTimeLimitFormat(), LocalizedText.GetText14(), LocalizedText.GetText06()));
            Log.Record<SquareSettings>(StringTable.Lookup(1354061345), ResourceLookup.FormatTwo(UiText.OffTimeLimitFormat(), LocalizedText.GetText13(), LocalizedText.GetText05()));
        }

        [TypeConverter(typeof(CurrentConverter))]
        [Description("Adjusts the current step size. \nMin: 5 A, Max: 500 A")]
        [Category("Power")]
        [DisplayName("Current")]
        public UnitsNet.ElectricCurrent Current
        {
            get { return current; }
            set
            {
                // Uses the same range check as the trapezoid current, and sends SET_CURRENT only
                // while Square runs.
                if (value < ((IPulseDevice)parent).MinCurrent() || value > ((IPulseDevice)parent).MaxCurrent())
                {
                    throw new ArgumentException(
                        string.Format(StringTable.Lookup(1354061449), StringTable.Lookup(1354061374), ((IPulseDevice)parent).MinCurrent(), ((IPulseDevice)parent).MaxCurrent()),
                        StringTable.Lookup(1354061374));
                }
                current = value;
                if (parent.Waveform() == WaveformMode.Square)
                {
                    parent.SendUnsignedCommand<uint>(Command.SET_CURRENT, (uint)current.Milliamperes);
                }
            }
        }

        [Description("Sets the length of time the pulse is high. \nMin: 7.5 uS, Max: 100 mS")]
        [DisplayName("On Time")]
        [TypeConverter(typeof(DurationConverter))]
        [Category("Time")]
        public UnitsNet.Duration OnTime
        {
            get { return onTime; }
            set
            {
                if (value < PulseGenerator.OnTimeMinimum || value > PulseGenerator.OnTimeMaximum)
                {
                    throw new ArgumentException(
                        string.Format(StringTable.Lookup(1354061449), StringTable.Lookup(1354061356), PulseGenerator.OnTimeMinimum, PulseGenerator.OnTimeMaximum),
                        StringTable.Lookup(1354061356));
                }

                // The new on time is stored before sending, so the SET_TIME below carries it with
                // the current off time, both in 8.333 ns ticks: 7500 ns and 1500 ns give 900 and
                // 180.
                onTime = value;

                if (parent.Waveform() != WaveformMode.Square)
                {
                    return;
                }

                using (CommandBuffer time = parent.CreateCommand(Command.SET_TIME))
                {
                    time.WriteDoubleAsInt32(onTime.Nanoseconds / 8.333333333333334);
                    time.WriteDoubleAsInt32(offTime.Nanoseconds / 8.333333333333334);
                    parent.SendCommand(time);
                }
            }
        }

        [Description("Sets the length of time the pulse is low.  \nMin: 1.5 uS, Max: 10 S")]
        [Category("Time")]
        [DisplayName("Off Time")]
        [TypeConverter(typeof(DurationConverter))]
        public UnitsNet.Duration OffTime
        {
            get { return offTime; }
            set
            {
                if (value < PulseGenerator.OffTimeMinimum || value > PulseGenerator.OffTimeMaximum)
                {
                    throw new ArgumentException(
                        string.Format(StringTable.Lookup(1354061449), StringTable.Lookup(1354061345), PulseGenerator.OffTimeMinimum, PulseGenerator.OffTimeMaximum),
                        StringTable.Lookup(1354061345));
                }

                // Mirrors OnTime. Whenever Square runs, both times are sent together, so changing
                // one resends the other unchanged.
                offTime = value;

                if (parent.Waveform() != WaveformMode.Square)
                {
                    return;
                }

                using (CommandBuffer time = parent.CreateCommand(Command.SET_TIME))
                {
                    time.WriteDoubleAsInt32(onTime.Nanoseconds / 8.333333333333334);
                    time.WriteDoubleAsInt32(offTime.Nanoseconds / 8.333333333333334);
                    parent.SendCommand(time);
                }
            }
        }
    }

    /// <summary>
    /// Lets a property grid show RiseTime as a closed drop-down of riseTimeNames; the exclusive
    /// values keep typed text out.
    /// </summary>
    public sealed class RiseTimeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new TypeConverter.StandardValuesCollection(PulseGenerator.riseTimeNames);
        }
    }

    /// <summary>
    /// What the device does: Ready takes a waveform; Updated (its settings were changed on the
    /// device) and Stopped (it stopped its output) are added to it.
    /// </summary>
    [Flags]
    public enum StatusFlags
    {
        /// <summary>
        /// ProgramWaveform compares the status with Ready for equality, so any extra flag makes it
        /// refuse.
        /// </summary>
        Ready = 1,
        Updated = 2,
        Stopped = 4
    }

    /// <summary>
    /// What a report of the device is about: the run of a waveform that ended, the parallel output
    /// (Arduino), or a stop from the device's serial port.
    /// </summary>
    public enum ChannelInfo
    {
        /// <summary>
        /// Travels as an int: SLAM replies carry one, and ENABLE_PARALLEL replies are reported as
        /// Arduino.
        /// </summary>
        Trapezoidal,
        Square,
        Sweep,
        Arduino,
        Serial
    }

    internal enum Command
    {
        /// <summary>
        /// Replies carry their command in the first byte, which is read as signed, so INVALID
        /// arrives as 0xFF.
        /// </summary>
        INVALID = -1,
        NONE = 0,
        REQUEST_INFO = 1,
        RESET_DEVICE = 2,
        SLAM = 3,
        SET_CURRENT = 4,
        SET_CURRENT_OFFSET = 5,
        SET_TIME = 6,
        MANUAL_STEP = 7,
        ENABLE_PARALLEL = 8,
        REQUEST_DEVICE_INFO = 9
    }

    public enum WaveformMode
    {
        /// <summary>
        /// Written as an int at the start of every SLAM command, and None carries nothing more.
        /// IsActive and IsSweeping read the stored mode.
        /// </summary>
        None = 0,
        Square = 1,
        Trapezoid = 2,
        TestPattern = 3,
        Sweep = 4
    }

    [Flags]
    public enum ErrorCodes
    {
        /// <summary>
        /// Delivered through errorRaised from INVALID replies.
        /// </summary>
        LIGHT = 1,
        SEND = 3,
        RECV = 5,
        INVALID_ARGS = 8,
        POWER_LIMIT = 16,
        COOLDOWN = 32,
        PARALLEL_FAULT = 64,
        OVERTEMP = 129,
        TIME_OVERFLOW = 256
    }
}
