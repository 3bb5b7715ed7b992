/*
 * Models a pulse test sweep over up to four axes (frequency, duty cycle, edge duration and
 * current) for a device reached through IPulseDevice, and writes the plan into a start command.
 * The constructor builds only the axes whose capability check passes, and each axis keeps a
 * reference back to this object. After any successful axis setter, UpdateCountFrequency recomputes
 * every per-axis step count and their product. Setters refuse changes while the device reports a
 * running sweep and reject out-of-range values, while the UpdateDefaultLimits and
 * UpdateDefaultStep methods clamp values silently to the device's current limits. AppendTo
 * serializes the axes in a fixed order, then the manual flag, pulse count and repeat flag.
 */
using System;
using System.ComponentModel;
using LibSlammer;
using UnitsNet;

public sealed partial class PulseSweep
{
    /// <summary>
    /// Single device handed to every axis as well, so all value limits, capability answers and the
    /// sweep lock come from one source.
    /// </summary>
    private readonly IPulseDevice m_ModelConstraints;

    /// <summary>
    /// Null when SupportsEnable() was false at construction, and the other three axes follow the
    /// same pattern with their own checks. Every reader in this class either sits behind the same
    /// capability check or uses null-conditional access. This relies on the device giving the same
    /// capability answers it gave when the axes were built.
    /// </summary>
    public FrequencySweep Frequency { get; set; }

    public DutyCycleSweep DutyCycle { get; set; }

    [Browsable(true)] 
    public EdgeSweep Edge { get; set; }

    public CurrentSweep Current { get; set; }

    /// <summary>
    /// Cached product of the four per-axis counts, written only by UpdateCountFrequency;
    /// TotalStepCount returns it without recomputing.
    /// </summary>
    private int m_Count;
    /// <summary>
    /// Each per-axis count is set to 1 for a disabled or unsupported axis, so that axis leaves the
    /// product unchanged instead of zeroing it.
    /// </summary>
    private int m_FrequencyCount;
    private int m_DutyCycleCount;
    private int m_EdgeCount;
    private int m_CurrentCount;
    private bool manual;
    private bool repeat;
    
    /// <summary>
    /// Pulses sent for each step. The PulseCount setter keeps it between 1 and 10, and the initial
    /// 5 matches the DefaultValue declared on that property.
    /// </summary>
    [Browsable(false)]
    private byte manualPulseCount = 5;

    public PulseSweep(IPulseDevice ms)
    {
        m_ModelConstraints = ms;

        // Each axis constructor only clamps its own defaults and never calls back into
        // UpdateCountFrequency, so building the axes one by one never reads an axis that is still
        // null.
        if (m_ModelConstraints.SupportsEnable())
        {
            Frequency = new FrequencySweep(ms, this);
        }

        if (m_ModelConstraints.SupportsReset())
        {
            DutyCycle = new DutyCycleSweep(ms, this);
        }

        if (m_ModelConstraints.SupportsParallel())
        {
            Edge = new EdgeSweep(ms, this);
        }

        if (m_ModelConstraints.SupportsDeviceInfo())
        {
            Current = new CurrentSweep(ms, this);
        }

        // Step counts are computed last, once every supported axis exists; until this call all
        // count fields hold their default of zero.
        SyncDeviceState();
        UpdateCountFrequency();
    }

    /// <summary>
    /// These accessors return the counts cached by the most recent UpdateCountFrequency call; none
    /// of them recomputes.
    /// </summary>
    internal int FrequencyStepCount() => m_FrequencyCount;

    internal int DutyCycleStepCount() => m_DutyCycleCount;

    internal int EdgeStepCount() => m_EdgeCount;

    internal int CurrentStepCount() => m_CurrentCount;

    public int TotalStepCount() => m_Count;

    /// <summary>
    /// Only stored here; AppendTo sends it as a flag after the four axis blocks.
    /// </summary>
    [Description("Enabling this option forces the LoadSlammer to pause between each test case.  Step to the next pattern using the step button. ")]
    [Category("Sweep")]
    [DefaultValue(false)]
    [DisplayName("Manual Step")]
    public bool Manual
    {
        get => manual;
        set => manual = value;
    }

    [Browsable(false)]
    [Category("Sweep")]
    [Description("")]
    [DefaultValue((byte) 5)]
    [DisplayName("Pulse Count")]
    public byte PulseCount
    {
        get => manualPulseCount;
        set
        {
            // Values 0 and 11 through 255 are refused with an ArgumentException formatted with the
            // bounds 1 and 10, and the stored count stays as it was.
            if (value < 1 || value > 10)
            {
                throw new ArgumentException(string.Format(StringTable.Lookup(1354057454), 1, 10));
            }

            manualPulseCount = value;
        }

    }

    /// <summary>
    /// Like Manual, this is only stored; AppendTo writes it as the last field of the command.
    /// </summary>
    [Description("")]
    [Category("Sweep")]
    [DefaultValue(false)]
    [DisplayName("Repeat")]
    public bool Repeat
    {
        get => repeat;
        set => repeat = value;
    }

    /// <summary>
    /// Re-clamps Value, Start and End of each axis that exists to the device's current limits.
    /// Increments are not re-clamped here and the step counts are not recomputed, so they keep
    /// their earlier values until an axis setter runs UpdateCountFrequency.
    /// </summary>
    public void Reinitialize()
    {
        SyncDeviceState();
        Frequency?.UpdateDefaultLimits();
        DutyCycle?.UpdateDefaultLimits();
        Edge?.UpdateDefaultLimits();
        Current?.UpdateDefaultLimits();
    }

    /// <summary>
    /// Reads IsActive() and writes the result to the log; no field of this class changes.
    /// </summary>
    public void SyncDeviceState()
    {
        Log.Info<PulseSweep>(StringTable.Lookup(1354057287), m_ModelConstraints.IsActive());
    }

    /// <summary>
    /// Rebuilds all four per-axis counts and their product from the axes' current settings. Every
    /// successful axis setter calls it, so the counts follow each edit. An axis is counted only
    /// when the device supports it and its Enabled flag is set; otherwise it counts as 1.
    /// </summary>
    private void UpdateCountFrequency()
    {
        if (m_ModelConstraints.SupportsEnable() && Frequency.Enabled)
        {
            // Logarithmic case, traced: Start 10 kHz, End 100 kHz, Decade 10, base 10. The ratio
            // is 10, its base-10 log is 1, times 10 gives 10, plus 0.5 gives 10.5, the ceiling is
            // 11, and adding 1 gives 12 steps.
            if (Frequency.SweepType == LibSlammer.SweepType.Logarithmic)
            {
                m_FrequencyCount = (int)Math.Ceiling(Math.Log(Frequency.End / Frequency.Start,
                    Frequency.DefaultFrequencyPerDecade()) * Frequency.Decade + 0.5) + 1;
            }
            else
            {
                // Linear case truncates with no rounding term: 10 kHz to 100 kHz by 10 kHz gives
                // 90 / 10 = 9, plus 1 is 10 steps; by 20 kHz it gives 4.5, truncated to 4, so 5
                // steps.
                m_FrequencyCount = (int)((Frequency.End - Frequency.Start) / Frequency.Inc) + 1;
            }
        }
        else
        {
            m_FrequencyCount = 1;
        }

        // The quotient plus 0.5 is cast to byte before the 1 is added. For 10 % to 50 % by 10 %
        // the result is 4 + 0.5 = 4.5, cast to 4, so 5 steps.
        m_DutyCycleCount =
            m_ModelConstraints.SupportsReset() && DutyCycle.Enabled
                ? (byte)((DutyCycle.End - DutyCycle.Start) / DutyCycle.Inc + 0.5) + 1
                : 1;

        // Adding 0.5 before truncation rounds to the nearest whole step. For 10 ns to 35 ns by 10
        // ns the result is 2.5 + 0.5 = 3, plus 1 gives 4 steps.
        m_EdgeCount = m_ModelConstraints.SupportsParallel() && Edge.Enabled
            ? (int)((Edge.End - Edge.Start) / Edge.Inc + 0.5) + 1
            : 1;

        // Same rounding as the edge axis. For 100 mA to 1000 mA by 250 mA the result is 3.6 + 0.5
        // = 4.1, truncated to 4, plus 1 gives 5 steps.
        m_CurrentCount = m_ModelConstraints.SupportsDeviceInfo() && Current.Enabled
            ? (int)((Current.End - Current.Start) / Current.Inc + 0.5) + 1
            : 1;

        // The total is the product of all four counts. For example, 12 frequency, 5 duty cycle and
        // 4 edge steps with current disabled give 12 × 5 × 4 × 1 = 240 steps.
        m_Count = CurrentStepCount() * EdgeStepCount() * DutyCycleStepCount() * FrequencyStepCount();
    }

    /// <summary>
    /// 1 while the device runs a sweep: a running sweep is not started again.
    /// </summary>
    internal int State() => m_ModelConstraints.IsSweeping() ? 1 : 0;

    /// <summary>
    /// Writes the sweep plan into the device's start command. Each axis, from the fastest to the
    /// slowest (frequency, duty cycle, edge, current), goes as its enabled flag, its value, start,
    /// end and increment in whole hertz, percent, nanoseconds and milliamperes, and its count of
    /// steps, the frequency axis followed by its sweep type and steps a decade; an axis the device
    /// lacks goes as a disabled one of zeros. Then the manual flag, the pulses a step and the repeat
    /// flag.
    /// </summary>
    internal void AppendTo(CommandBuffer packet)
    {
        // A missing axis writes false and four zeros through the null-coalescing defaults, but its
        // step count still comes from the cached counter, which holds 1 for that axis.
        WriteAxis(packet, Frequency?.Enabled ?? false, Frequency?.Value.Hertz ?? 0, Frequency?.Start.Hertz ?? 0, Frequency?.End.Hertz ?? 0, Frequency?.Inc.Hertz ?? 0, FrequencyStepCount());
        // Sweep type and steps per decade follow the frequency block and are written even when
        // that axis is disabled. A missing frequency axis writes Linear and 0 here.
        packet.WriteEnumAsInt32(Frequency?.SweepType ?? LibSlammer.SweepType.Linear);
        packet.WriteUInt32(Frequency?.Decade ?? 0u);
        WriteAxis(packet, DutyCycle?.Enabled ?? false, DutyCycle?.Value.Percent ?? 0, DutyCycle?.Start.Percent ?? 0, DutyCycle?.End.Percent ?? 0, DutyCycle?.Inc.Percent ?? 0, DutyCycleStepCount());
        WriteAxis(packet, Edge?.Enabled ?? false, Edge?.Value.Nanoseconds ?? 0, Edge?.Start.Nanoseconds ?? 0, Edge?.End.Nanoseconds ?? 0, Edge?.Inc.Nanoseconds ?? 0, EdgeStepCount());
        WriteAxis(packet, Current?.Enabled ?? false, Current?.Value.Milliamperes ?? 0, Current?.Start.Milliamperes ?? 0, Current?.End.Milliamperes ?? 0, Current?.Inc.Milliamperes ?? 0, CurrentStepCount());
        packet.WriteBool(Manual);
        packet.WriteByte(PulseCount);
        packet.WriteBool(Repeat);
    }

    /// <summary>
    /// Writes one axis as a bool followed by five 32-bit fields. Every axis goes through this
    /// single method, so all four blocks in the command share the same layout and field order.
    /// </summary>
    private static void WriteAxis(CommandBuffer packet, bool enabled, double value, double start, double end, double inc, int steps)
    {
        packet.WriteBool(enabled);
        packet.WriteDoubleAsInt32(value);
        packet.WriteDoubleAsInt32(start);
        packet.WriteDoubleAsInt32(end);
        packet.WriteDoubleAsInt32(inc);
        packet.WriteInt32(steps);
    }

    /// <summary>
    /// Returns minimum when value compares below it, maximum when above it, and value otherwise.
    /// With bounds 10 and 200, 5 becomes 10, 250 becomes 200 and 50 stays 50. The minimum test runs
    /// first, so it wins if the bounds are reversed.
    /// </summary>
    private static T Clamp<T>(T value, T minimum, T maximum) where T : IComparable<T>
    {
        return value.CompareTo(minimum) < 0 ? minimum : value.CompareTo(maximum) > 0 ? maximum : value;
    }

    [Category("Sweep")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public sealed partial class FrequencySweep
    {
        /// <summary>
        /// Device for limits and the sweep lock, plus the owning sweep, which is called back after
        /// each successful change so the cached counts stay current.
        /// </summary>
        private readonly IPulseDevice m_ModelConstraints;
        private readonly PulseSweep m_SweepParams;

        private bool enabled;
        private LibSlammer.SweepType sweepType;
        /// <summary>
        /// Initial values are parsed from looked-up strings when the fields initialize, before the
        /// constructor body clamps them to the device's range.
        /// </summary>
        private UnitsNet.Frequency frequency = UnitsNet.Frequency.Parse(StringTable.Lookup(1354062091));
        private UnitsNet.Frequency start = UnitsNet.Frequency.Parse(StringTable.Lookup(1354062091));
        private UnitsNet.Frequency end = UnitsNet.Frequency.Parse(StringTable.Lookup(1354057464));
        private UnitsNet.Frequency inc = UnitsNet.Frequency.Parse(StringTable.Lookup(1354062091));
        /// <summary>
        /// Steps per tenfold rise for a logarithmic sweep. It starts at 10, and its setter keeps it
        /// at 1 or more.
        /// </summary>
        private uint decade = 10u;
        private readonly uint defaultFrequencyPerDecade = 10u;

        public FrequencySweep(IPulseDevice ms, PulseSweep sweepParams)
        {
            m_ModelConstraints = ms;
        
            m_SweepParams = sweepParams;
            // Values are clamped before the increment, so a device with a narrower range starts
            // with in-range settings. Counting is left to the owning sweep's constructor.
            UpdateDefaultLimits();
            UpdateDefaultStep();
        }

        [Description("Enables the frequency sweep")]
        [Category("Sweep")]
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Sweep Frequency")]
        public bool Enabled
        {
            get => enabled;
            set
            {
                // Every setter in the four axis classes throws while IsSweeping() is true and
                // leaves the stored value unchanged, so a running sweep's plan cannot be edited.
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }                

                enabled = value;
                // Enabling or disabling first re-clamps the values and the increment to the
                // device's limits, so the recount that follows works from in-range numbers.
                UpdateDefaultLimits();
                UpdateDefaultStep();
                // A recount through the owner also refreshes TotalStepCount, since the total is
                // the product of all axes.
                m_SweepParams.UpdateCountFrequency();
            }
        }

        [TypeConverter(typeof(FrequencyConverter))]
        [Browsable(true)]
        [Category("Sweep")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Frequency")]
        [Description("Frequency to test at while other parameters sweep")]
        public UnitsNet.Frequency Value
        {
            get => frequency;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                // Out-of-range input is rejected with an ArgumentException rather than clamped.
                // This differs from UpdateDefaultLimits, which adjusts silently.
                if (value < m_ModelConstraints.StandardFrequency() || value > m_ModelConstraints.MaxFrequency())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354057454), m_ModelConstraints.StandardFrequency(), m_ModelConstraints.MaxFrequency()));
                }

                frequency = value;
                // Value feeds no count, yet the owner still recounts after this setter, as it does
                // after every other one.
                m_SweepParams.UpdateCountFrequency();
            }
        }

        [TypeConverter(typeof(FrequencyConverter))]
        [Browsable(false)]
        [Category("Sweep")]
        [Description("The starting frequency for the sweep. \n Min: 10kHz, Max: 200kHz")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Frequency Start")]
        public UnitsNet.Frequency Start
        {
            get => start;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                if (value < m_ModelConstraints.StandardFrequency() || value > m_ModelConstraints.MaxFrequency())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354057454), m_ModelConstraints.StandardFrequency(), m_ModelConstraints.MaxFrequency()));
                }

                start = value;
                m_SweepParams.UpdateCountFrequency();
            }
        }
        
        [Description("How many frequencies per decade to test")]
        [Category("Sweep")]
        [DisplayName("Frequencies per Decade")]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        public uint Decade
        {
            get => decade;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                // For a uint, only 0 fails this test, so Decade is at least 1 after a successful
                // set and the logarithmic count never multiplies by zero.
                if (value  < 1 || value > uint.MaxValue)
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354057454), 1, uint.MaxValue));
                }

                decade = value;
                m_SweepParams.UpdateCountFrequency();
            }
        }

        [TypeConverter(typeof(FrequencyConverter))]
        [Browsable(false)]
        [Category("Sweep")]
        [Description("How much to increment the frequency each step")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Frequency Increase")]
        public UnitsNet.Frequency Inc
        {
            get => inc;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                // The increment shares the StandardFrequency() to MaxFrequency() range of the
                // frequencies themselves, so a step smaller than the lowest frequency is refused.
                if (value < m_ModelConstraints.StandardFrequency() || value > m_ModelConstraints.MaxFrequency())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354057454), m_ModelConstraints.StandardFrequency(), m_ModelConstraints.MaxFrequency()));
                }

                inc = value;
                m_SweepParams.UpdateCountFrequency();
            }
        }

        [TypeConverter(typeof(FrequencyConverter))]
        [Browsable(false)]
        [Category("Sweep")]
        [Description("The ending frequency for the sweep \nMin: 10kHz, Max: 200kHz")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Frequency End")]
        public UnitsNet.Frequency End
        {
            get => end;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                if (value < m_ModelConstraints.StandardFrequency() || value > m_ModelConstraints.MaxFrequency())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354057454), m_ModelConstraints.StandardFrequency(), m_ModelConstraints.MaxFrequency()));
                }

                end = value;
                m_SweepParams.UpdateCountFrequency();
            }
        }

        [Category("Sweep")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Sweep Type")]
        [Description("Changes the increment method for frequency")]
        [Browsable(false)]
        public LibSlammer.SweepType SweepType
        {
            get => sweepType;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                // Enum.IsDefined rejects any integer cast to SweepType that names no declared
                // member.
                if (!Enum.IsDefined(typeof(LibSlammer.SweepType), value))
                {
                    throw new ArgumentException(StringTable.Lookup(1354057352));
                }

                sweepType = value;
                m_SweepParams.UpdateCountFrequency();

                UpdateDefaultLimits();
                UpdateDefaultStep();
            }
        }

        /// <summary>
        /// Keeps the frequencies inside the device's range, which changes with its model.
        /// </summary>
        internal void UpdateDefaultLimits()
        {
            // Value, Start and End are clamped here, while Inc is left to UpdateDefaultStep.
            // Callers are the constructor, the Enabled and SweepType setters, and the owner's
            // Reinitialize.
            frequency = Clamp(frequency, m_ModelConstraints.StandardFrequency(), m_ModelConstraints.MaxFrequency());
            start = Clamp(start, m_ModelConstraints.StandardFrequency(), m_ModelConstraints.MaxFrequency());
            end = Clamp(end, m_ModelConstraints.StandardFrequency(), m_ModelConstraints.MaxFrequency());
        }

        /// <summary>
        /// Keeps the increment inside the range its setter takes.
        /// </summary>
        internal void UpdateDefaultStep()
        {
            inc = Clamp(inc, m_ModelConstraints.StandardFrequency(), m_ModelConstraints.MaxFrequency());
        }

        /// <summary>
        /// The base of the logarithm that counts a logarithmic sweep's steps: Decade steps a tenfold.
        /// </summary>
        internal uint DefaultFrequencyPerDecade() => defaultFrequencyPerDecade;

        public override string ToString()
        {
            // Returns an empty string, so the collapsed row of this expandable object in a
            // property grid shows no summary text.
            return string.Empty;
        }
    }

    [Category("Sweep")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public sealed partial class DutyCycleSweep
    {
        private readonly IPulseDevice m_ModelConstraints;
        private readonly PulseSweep m_SweepParams;

        private bool enabled;
        /// <summary>
        /// Value, Start and End start from the same parsed string, so an enabled sweep with
        /// untouched settings has End equal to Start. With a nonzero increment, that counts 0 +
        /// 0.5, cast to 0, plus 1, which is 1 step.
        /// </summary>
        private Ratio dutyCycle = Ratio.Parse(StringTable.Lookup(1354062312));
        private Ratio start = Ratio.Parse(StringTable.Lookup(1354062312));
        private Ratio end = Ratio.Parse(StringTable.Lookup(1354062312));
        private Ratio inc = Ratio.Parse(StringTable.Lookup(1354062306));

        public DutyCycleSweep(IPulseDevice ms, PulseSweep sweepParams)
        {
            m_ModelConstraints = ms;
        
            m_SweepParams = sweepParams;
            // Same order as the other axes: values are clamped first, then the increment. The
            // count is left to the owner.
            UpdateDefaultLimits();
            UpdateDefaultStep();
        }

        [Description("Enables the duty cycle sweep")]
        [Category("Sweep")]
        [DisplayName("Sweep Duty Cycle")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        public bool Enabled
        {
            get => enabled;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                enabled = value;
                // Re-clamps before the owner recounts, as in the other axes' Enabled setters.
                UpdateDefaultLimits();
                UpdateDefaultStep();
                m_SweepParams.UpdateCountFrequency();
            }
        }

        [TypeConverter(typeof(RatioConverter))]
        [Category("Sweep")]
        [Browsable(true)]
        [DisplayName("DutyCycle")]
        [Description("Duty cycle to test at while other parameters sweep")]
        [RefreshProperties(RefreshProperties.All)]
        public Ratio Value
        {
            get => dutyCycle;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                // The duty cycle limits also bound Inc below, so a step smaller than
                // StandardDutyRatio() is refused.
                if (value < m_ModelConstraints.StandardDutyRatio() || value > m_ModelConstraints.MaxDutyRatio())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354062299), m_ModelConstraints.StandardDutyRatio(), m_ModelConstraints.MaxDutyRatio()));
                }
                dutyCycle = value;
                m_SweepParams.UpdateCountFrequency();
            }
        }

        [TypeConverter(typeof(RatioConverter))]
        [Description("")]
        [Category("Sweep")]
        [DisplayName("DutyCycle Start")]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        public Ratio Start
        {
            get => start;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                // Start, End and Value all take the StandardDutyRatio() to MaxDutyRatio() range,
                // and the same bounds are passed into the error message.
                if (value < m_ModelConstraints.StandardDutyRatio() || value > m_ModelConstraints.MaxDutyRatio())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354062299), m_ModelConstraints.StandardDutyRatio(), m_ModelConstraints.MaxDutyRatio()));
                }

                start = value;
                m_SweepParams.UpdateCountFrequency();
            }
        }

        [TypeConverter(typeof(RatioConverter))]
        [Description("")]
        [Category("Sweep")]
        [DisplayName("DutyCycle End")]
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        public Ratio End
        {
            get => end;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                if (value < m_ModelConstraints.StandardDutyRatio() || value > m_ModelConstraints.MaxDutyRatio())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354062299), m_ModelConstraints.StandardDutyRatio(), m_ModelConstraints.MaxDutyRatio()));
                }

                end = value;
                m_SweepParams.UpdateCountFrequency();
            }
        }

        [TypeConverter(typeof(RatioConverter))]
        [Browsable(false)]
        [Category("Sweep")]
        [Description("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("DutyCycle Increase")]
        public Ratio Inc
        {
            get => inc;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                if (value < m_ModelConstraints.StandardDutyRatio() || value > m_ModelConstraints.MaxDutyRatio())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354062299), m_ModelConstraints.StandardDutyRatio(), m_ModelConstraints.MaxDutyRatio()));
                }

                inc = value;
                m_SweepParams.UpdateCountFrequency();
            }
        }

        /// <summary>
        /// Silently pulls Value, Start and End into the duty ratio range. It is called from the
        /// constructor, from Enabled and from the owner's Reinitialize.
        /// </summary>
        internal void UpdateDefaultLimits()
        {
            dutyCycle = Clamp(dutyCycle, m_ModelConstraints.StandardDutyRatio(), m_ModelConstraints.MaxDutyRatio());
            start = Clamp(start, m_ModelConstraints.StandardDutyRatio(), m_ModelConstraints.MaxDutyRatio());
            end = Clamp(end, m_ModelConstraints.StandardDutyRatio(), m_ModelConstraints.MaxDutyRatio());
        }

        /// <summary>
        /// Called from the constructor and Enabled only; Reinitialize does not re-clamp the
        /// increment.
        /// </summary>
        internal void UpdateDefaultStep()
        {
            inc = Clamp(inc, m_ModelConstraints.StandardDutyRatio(), m_ModelConstraints.MaxDutyRatio());
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }

    [Category("Sweep")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public sealed partial class EdgeSweep
    {
        private readonly IPulseDevice m_ModelConstraints;
        private readonly PulseSweep m_SweepParams;

        private bool enabled;
        /// <summary>
        /// Value, Start and End share one parsed default and the increment uses another, so
        /// untouched settings describe a one-step edge sweep once enabled, given a nonzero
        /// increment.
        /// </summary>
        private Duration edge = Duration.Parse(StringTable.Lookup(1354061085));
        
        private Duration start = Duration.Parse(StringTable.Lookup(1354061085));
        private Duration end = Duration.Parse(StringTable.Lookup(1354061085));
        private Duration inc = Duration.Parse(StringTable.Lookup(1354062197));

        public EdgeSweep(IPulseDevice ms, PulseSweep sweepParams)
        {
            m_ModelConstraints = ms;
       
            m_SweepParams = sweepParams;
            // Clamps the parsed defaults to the pulse duration range before any count reads them.
            UpdateDefaultLimits();
            UpdateDefaultStep();
        }

        [Browsable(true)]
        [TypeConverter(typeof(DurationConverter))]
        [Description("")]
        [Category("Sweep")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Edge")]
        public Duration Value
        {
            get => edge;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                // Edge values, including the increment, are all bounded by StandardPulseDuration() and
                // MaxPulseDuration().
                if (value < m_ModelConstraints.StandardPulseDuration() || value > m_ModelConstraints.MaxPulseDuration())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354062186), m_ModelConstraints.StandardPulseDuration(), m_ModelConstraints.MaxPulseDuration()));
                }
                edge = value;
                m_SweepParams.UpdateCountFrequency();
                
            }
        }

        [Description("")]
        [Category("Sweep")]
        [DefaultValue(false)]
        [DisplayName("Enabled")]
        [RefreshProperties(RefreshProperties.All)]
        public bool Enabled
        {
            get => enabled;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                // Re-clamps all four durations before the owner recomputes the edge count.
                enabled = value;
                UpdateDefaultLimits();
                UpdateDefaultStep();
                m_SweepParams.UpdateCountFrequency();
            }
        }
        [TypeConverter(typeof(DurationConverter))]
        [Description("")]
        [Category("Sweep")]
        [DisplayName("Edge Start")]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        public Duration Start
        {
            get => start;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                if (value < m_ModelConstraints.StandardPulseDuration() || value > m_ModelConstraints.MaxPulseDuration())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354062186), m_ModelConstraints.StandardPulseDuration(), m_ModelConstraints.MaxPulseDuration()));
                }
                
                start = value;
                m_SweepParams.UpdateCountFrequency();

            }
        }

        [TypeConverter(typeof(DurationConverter))]
        [Browsable(false)]
        [Category("Sweep")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("")]
        [DisplayName("Edge Increase")]
        public Duration Inc 
        {
            get => inc;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                // The edge increment uses the edge min and max as its bounds, so it can never be
                // below StandardPulseDuration().
                if (value < m_ModelConstraints.StandardPulseDuration() || value > m_ModelConstraints.MaxPulseDuration())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354062186), m_ModelConstraints.StandardPulseDuration(), m_ModelConstraints.MaxPulseDuration()));
                }
                inc = value;
                
                m_SweepParams.UpdateCountFrequency();
            }
        }

        [TypeConverter(typeof(DurationConverter))]
        [Description("")]
        [Category("Sweep")]
        [DisplayName("Edge End")]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        public Duration End
        {
            get => end;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                if (value < m_ModelConstraints.StandardPulseDuration() || value > m_ModelConstraints.MaxPulseDuration())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354062186), m_ModelConstraints.StandardPulseDuration(), m_ModelConstraints.MaxPulseDuration()));
                }

                end = value;
                m_SweepParams.UpdateCountFrequency();
            }
        }

        /// <summary>
        /// Silent counterpart of the setters' range checks for Value, Start and End. Only
        /// UpdateDefaultStep touches Inc.
        /// </summary>
        internal void UpdateDefaultLimits()
        {
            edge = Clamp(edge, m_ModelConstraints.StandardPulseDuration(), m_ModelConstraints.MaxPulseDuration());
            start = Clamp(start, m_ModelConstraints.StandardPulseDuration(), m_ModelConstraints.MaxPulseDuration());
            end = Clamp(end, m_ModelConstraints.StandardPulseDuration(), m_ModelConstraints.MaxPulseDuration());
        }

        internal void UpdateDefaultStep()
        {
            inc = Clamp(inc, m_ModelConstraints.StandardPulseDuration(), m_ModelConstraints.MaxPulseDuration());
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }

    [Category("Sweep")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public sealed partial class CurrentSweep
    {
        private readonly IPulseDevice m_ModelConstraints;
        private readonly PulseSweep m_SweepParams;

        private bool enabled;
        /// <summary>
        /// Value, Start and End share one parsed default and the increment uses another. All four
        /// are clamped by the constructor before use.
        /// </summary>
        private ElectricCurrent current = ElectricCurrent.Parse(StringTable.Lookup(1354061209));
        private ElectricCurrent start = ElectricCurrent.Parse(StringTable.Lookup(1354061209));
        private ElectricCurrent end = ElectricCurrent.Parse(StringTable.Lookup(1354061209));
        private ElectricCurrent inc = ElectricCurrent.Parse(StringTable.Lookup(1354060474));

        public CurrentSweep(IPulseDevice ms, PulseSweep sweepParams)
        {
         
            m_ModelConstraints = ms;
            // Both references are stored before clamping. The clamps read only the device, so the
            // owner reference is not needed until a setter runs.
            m_SweepParams = sweepParams;

            UpdateDefaultLimits();
            UpdateDefaultStep();
        }
        [Category("Sweep")]
        [Description("")]
        [DisplayName("Enabled")]
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        public bool Enabled
        {
            get => enabled;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                // Re-clamps before the owner recounts, matching the other axes.
                enabled = value;
                UpdateDefaultLimits();
                UpdateDefaultStep();
                m_SweepParams.UpdateCountFrequency();
            }
        }

        [TypeConverter(typeof(CurrentConverter))]
        [Description("")]
        [Category("Sweep")]
        [DisplayName("Current")]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        public ElectricCurrent Value
        {
            get => current;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                // Value, Start and End share the MinCurrent() to MaxCurrent() range.
                if (value < m_ModelConstraints.MinCurrent() || value > m_ModelConstraints.MaxCurrent())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354061920), m_ModelConstraints.MinCurrent(), m_ModelConstraints.MaxCurrent()));
                }

                current = value;
                m_SweepParams.UpdateCountFrequency();
            }
        }


        [Browsable(false)]
        [TypeConverter(typeof(CurrentConverter))]
        [Description("")]
        [Category("Sweep")]
        [DisplayName("Current Start")]
        [RefreshProperties(RefreshProperties.All)]
        public ElectricCurrent Start
        {
            get => start;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                // Start and End accept any value in MinCurrent() to MaxCurrent() independently of
                // each other.
                if (value < m_ModelConstraints.MinCurrent() || value > m_ModelConstraints.MaxCurrent())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354061920), m_ModelConstraints.MinCurrent(), m_ModelConstraints.MaxCurrent()));
                }
                start = value;
                m_SweepParams.UpdateCountFrequency();
            }
        }

        [Description("")]
        [Category("Sweep")]
        [Browsable(false)]
        [TypeConverter(typeof(CurrentConverter))]
        [DisplayName("Current Increase")]
        [DefaultValue(1000)]
        public ElectricCurrent Inc
        {
            get => inc;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                // The lower bound for the increment is StandardCurrent(), not MinCurrent(). The
                // message still reports the minimum and maximum.
                if (value < m_ModelConstraints.StandardCurrent() || value > m_ModelConstraints.MaxCurrent())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354061920), m_ModelConstraints.MinCurrent(), m_ModelConstraints.MaxCurrent()));
                }

                inc = value;
                m_SweepParams.UpdateCountFrequency();
            }
        }

        [Description("")]
        [Category("Sweep")]
        [TypeConverter(typeof(CurrentConverter))]
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Current End")]
        public ElectricCurrent End
        {
            get => end;
            set
            {
                if (m_ModelConstraints.IsSweeping())
                {
                    throw new InvalidOperationException(StringTable.Lookup(1354061974));
                }

                if (value < m_ModelConstraints.MinCurrent() || value > m_ModelConstraints.MaxCurrent())
                {
                    throw new ArgumentException(string.Format(StringTable.Lookup(1354061920), m_ModelConstraints.MinCurrent(), m_ModelConstraints.MaxCurrent()));
                }

                end = value;
                m_SweepParams.UpdateCountFrequency();
            }
        }

        /// <summary>
        /// Value, Start and End are clamped to MinCurrent() through MaxCurrent(), while the
        /// increment in UpdateDefaultStep uses StandardCurrent() as its floor.
        /// </summary>
        internal void UpdateDefaultLimits()
        {
            current = Clamp(current, m_ModelConstraints.MinCurrent(), m_ModelConstraints.MaxCurrent());
            start = Clamp(start, m_ModelConstraints.MinCurrent(), m_ModelConstraints.MaxCurrent());
            end = Clamp(end, m_ModelConstraints.MinCurrent(), m_ModelConstraints.MaxCurrent());
        }

        /// <summary>
        /// The increment's floor is the device's current step, as in its setter.
        /// </summary>
        internal void UpdateDefaultStep()
        {
            inc = Clamp(inc, m_ModelConstraints.StandardCurrent(), m_ModelConstraints.MaxCurrent());
        }

        /// <summary>
        /// Returns an empty string, so the expandable row in a property grid shows no summary text,
        /// as in the other axes.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
