/*
 * Drives a pulse-output device by building CommandBuffer packets tagged with a DeviceCommand,
 * sending them, and decoding the device's replies in OnMessageReceived by their leading command
 * byte. PulseSettings holds the square pulse: a current and four timings. It passes every change
 * through the controller's SetCurrent and SetTimings before storing it, and writes the pulse into
 * the SLAM start command. ApplyMode sends SLAM to switch between no output, square output and a
 * sweep. In a sweep, replies drive the steps: a MANUAL_STEP reply asks for a snapshot, the
 * GOT_SNAPSHOT reply hands three channels to the SweepScanner, and AdvanceStep sends the next
 * MANUAL_STEP. Current limits depend on a model code read from the host's string descriptor 3 when
 * the controller is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using UnitsNet;
using UnitsNet.Units;

public sealed partial class PulseController : DeviceBase, IPulseDevice
{
    public sealed partial class PulseSettings
    {
        /// <summary>
        /// The owner must be set before SendPulse() runs.
        /// </summary>
        public PulseSettings(PulseController owner)
        {
            // Assigned first because SendPulse dereferences it.
            this.owner = owner;
            // When the PulseController constructor builds these settings, its mode is still the
            // default None, so this call returns without sending.
            this.SendPulse();
        }

        [Category("Power")]
        [DisplayName("Current")]
        [Description("")]
        [TypeConverter(typeof(CurrentConverter))]
        public ElectricCurrent Current
        {
            get
            {
                return this.current;
            }
            // The controller checks the value (and sends it in square mode) before the field
            // changes, so a value that makes SetCurrent throw leaves the old current in place.
            set
            {
                this.owner.SetCurrent(value);
                this.current = value;
            }
        }

        [DisplayName("On Time")]
        [Description("")]
        [TypeConverter(typeof(DurationConverter))]
        [Category("Time")]
        public Duration OnTime
        {
            get
            {
                return this.onTime;
            }
            // Sends the full set, the new on time with the three stored timings, so every change
            // is range-checked together with the unchanged values; the field is updated only after
            // SetTimings returns.
            set
            {
                this.owner.SetTimings(value, this.offTime, this.riseTime, this.fallTime);
                this.onTime = value;
            }
        }

        [Category("Time")]
        [DisplayName("Off Time")]
        [TypeConverter(typeof(DurationConverter))]
        [Description("")]
        public Duration OffTime
        {
            get
            {
                return this.offTime;
            }
            // Same order as OnTime: check and send all four, then store.
            set
            {
                this.owner.SetTimings(this.onTime, value, this.riseTime, this.fallTime);
                this.offTime = value;
            }
        }

        [Category("Time")]
        [DisplayName("Rise Time")]
        [Description("")]
        [TypeConverter(typeof(DurationConverter))]
        public Duration RiseTime
        {
            get
            {
                return this.riseTime;
            }
            set
            {
                this.owner.SetTimings(this.onTime, this.offTime, value, this.fallTime);
                this.riseTime = value;
            }
        }

        [Description("")]
        [DisplayName("Fall Time")]
        [Category("Time")]
        [TypeConverter(typeof(DurationConverter))]
        public Duration FallTime
        {
            get
            {
                return this.fallTime;
            }
            set
            {
                this.owner.SetTimings(this.onTime, this.offTime, this.riseTime, value);
                this.fallTime = value;
            }
        }

        /// <summary>
        /// Sends the pulse to the device while its square output runs; otherwise, as when the
        /// settings are made, the values go with the next start.
        /// </summary>
        private void SendPulse()
        {
            if (this.owner.GetCurrentMode() != PulseController.OutputMode.Square)
            {
                return;
            }
            // Same packet layout as ApplyMode(Square): SLAM, the mode as int32, then WritePulse.
            // The mode is already Square, so currentMode is not touched.
            using (CommandBuffer packet = this.owner.CreateCommand(PulseController.DeviceCommand.SLAM))
            {
                packet.WriteEnumAsInt32(PulseController.OutputMode.Square);
                this.WritePulse(packet);
                this.owner.SendCommand(packet);
            }
        }

        /// <summary>
        /// Writes the square pulse into the start command: the current in whole milliamperes, then
        /// the on, off, rise and fall times in ticks of the 120 MHz clock, as SET_CURRENT and
        /// SET_TIME send them.
        /// </summary>
        internal void WritePulse(CommandBuffer packet)
        {
            // The cast drops the fraction, so 1.9 mA goes out as 1.
            packet.WriteUInt32((uint)this.current.Milliamperes);
            // Example: 10 µs is 10000 ns, and 1e-5 s / 8.333e-9 s gives about 1200 ticks. The
            // largest allowed off time, 10 s, gives about 1.2e9 ticks, below Int32.MaxValue (about
            // 2.147e9).
            packet.WriteDoubleAsInt32(this.onTime.Nanoseconds * 0.000000001 / 8.3333331346580045E-09);
            packet.WriteDoubleAsInt32(this.offTime.Nanoseconds * 0.000000001 / 8.3333331346580045E-09);
            packet.WriteDoubleAsInt32(this.riseTime.Nanoseconds * 0.000000001 / 8.3333331346580045E-09);
            packet.WriteDoubleAsInt32(this.fallTime.Nanoseconds * 0.000000001 / 8.3333331346580045E-09);
        }

        private readonly PulseController owner;

        /// <summary>
        /// These defaults come from field initializers, so they reach WritePulse without passing
        /// through SetCurrent or SetTimings.
        /// </summary>
        private ElectricCurrent current = ElectricCurrent.Parse(StringTable.Lookup(1354061209));

        private Duration onTime = Duration.Parse(StringTable.Lookup(1354061203));

        private Duration offTime = Duration.Parse(StringTable.Lookup(1354061203));

        private Duration riseTime = Duration.Parse(StringTable.Lookup(1354061191));

        private Duration fallTime = Duration.Parse(StringTable.Lookup(1354061191));
    }

    /// <summary>
    /// Read as the first int32 of an INVALID reply and raised, together with the second int32,
    /// through usbErrorRaised.
    /// </summary>
    public enum UsbErrorCodes
    {
        LIGHT = 1,
        SEND = 3,
        RECV = 5,
        INVALID_ARGS = 8,
        POWER_LIMIT = 16,
        OVERTEMP = 32,
        TIME_OVERFLOW = 64
    }

    public enum LSErrorCode
    {
        LS_ERROR_NONE,
        LS_ERROR_BUFFER_OVERFLOW,
        LS_ERROR_POWER_LIMIT,
        LS_ERROR_TIME_LIMIT,
        LS_ERROR_OVERTEMP,
        LS_ERROR_INVALID_ARGS
    }

    /// <summary>
    /// How a run of the output ended, as the device reports it.
    /// </summary>
    public enum FaultCode
    {
        Aborted,
        Interrupted,
        Completed
    }

    /// <summary>
    /// Replies are cast through sbyte, so a first byte of 0xFF reads as -1 (INVALID). NONE is 0 and
    /// MANUAL_STEP is 9.
    /// </summary>
    internal enum DeviceCommand
    {
        INVALID = -1,
        NONE,
        HANDSHAKE,
        REQUEST_INFO,
        RESET_DEVICE,
        SLAM,
        SET_CURRENT,
        SET_TIME,
        REQUEST_SNAPSHOT,
        GOT_SNAPSHOT,
        MANUAL_STEP
    }

    /// <summary>
    /// Written with WriteEnumAsInt32, so None, Square and Sweep go out as 0, 1 and 2.
    /// </summary>
    public enum OutputMode
    {
        None,
        Square,
        Sweep
    }

    /// <summary>
    /// These six values are set only from a REQUEST_INFO reply. Until the first one arrives, the
    /// duty factor that ComputeEnergy multiplies by is the initial 2.
    /// </summary>
    public double GetDutyFactor() => this.dutyFactor;

    protected void SetDutyFactor(double value) => this.dutyFactor = value;

    public double GetPrimaryRatio() => this.primaryRatio;

    protected void SetPrimaryRatio(double value) => this.primaryRatio = value;

    public double GetSecondaryRatio() => this.secondaryRatio;

    protected void SetSecondaryRatio(double value) => this.secondaryRatio = value;

    public double GetTertiaryRatio() => this.tertiaryRatio;

    protected void SetTertiaryRatio(double value) => this.tertiaryRatio = value;

    public double GetBaseLevel() => this.baseLevel;

    protected void SetBaseLevel(double value) => this.baseLevel = value;

    public double GetReferenceLevel() => this.referenceLevel;

    protected void SetReferenceLevel(double value) => this.referenceLevel = value;

    /// <summary>
    /// Each Add/Remove pair combines or removes a delegate. Raising uses ?., so with no subscribers
    /// nothing happens, and removing a handler that was never added leaves the list as it is.
    /// </summary>
    public void AddErrorRaised(EventHandler<EventArgs> handler)
    {
        this.errorRaised += handler;
    }

    public void RemoveErrorRaised(EventHandler<EventArgs> handler)
    {
        this.errorRaised -= handler;
    }

    /// <summary>
    /// Raised by AdvanceStep after MANUAL_STEP is sent, and directly on a GOT_SNAPSHOT reply when
    /// the sweep is manual.
    /// </summary>
    public void AddStepped(EventHandler<EventArgs> handler)
    {
        this.stepped += handler;
    }

    public void RemoveStepped(EventHandler<EventArgs> handler)
    {
        this.stepped -= handler;
    }

    public void AddUsbErrorRaised(EventHandler<ValueTuple<PulseController.UsbErrorCodes, int>> handler)
    {
        this.usbErrorRaised += handler;
    }

    public void RemoveUsbErrorRaised(EventHandler<ValueTuple<PulseController.UsbErrorCodes, int>> handler)
    {
        this.usbErrorRaised -= handler;
    }

    /// <summary>
    /// Carries the FaultCode and the count of steps done, both read from a SLAM reply. finished is
    /// raised right after it.
    /// </summary>
    public void AddFaultRaised(EventHandler<ValueTuple<PulseController.FaultCode, int>> handler)
    {
        this.faultRaised += handler;
    }

    public void RemoveFaultRaised(EventHandler<ValueTuple<PulseController.FaultCode, int>> handler)
    {
        this.faultRaised -= handler;
    }

    public void AddFinished(EventHandler<EventArgs> handler)
    {
        this.finished += handler;
    }

    public void RemoveFinished(EventHandler<EventArgs> handler)
    {
        this.finished -= handler;
    }

    /// <summary>
    /// The device's timing ranges (SET_TIME carries each as ticks of its 120 MHz clock), and the
    /// order in which both waveforms take the three interleaved channels of a snapshot.
    /// </summary>
    static PulseController()
    {
        // At the 120 MHz clock, 1 µs is 120 ticks and 10 ns is 1.2 ticks.
        onTimeMin = Duration.FromMicroseconds(1);
        onTimeMax = Duration.FromMilliseconds(100);
        offTimeMin = Duration.FromMicroseconds(1);
        offTimeMax = Duration.FromSeconds(10);
        riseTimeMin = Duration.FromNanoseconds(10);
        riseTimeMax = Duration.FromMicroseconds(100);
        fallTimeMin = Duration.FromNanoseconds(10);
        fallTimeMax = Duration.FromMicroseconds(100);
        // Both patterns keep the channels in the order 0, 1, 2.
        primaryPattern = new byte[] { 0, 1, 2 };
        secondaryPattern = new byte[] { 0, 1, 2 };
    }

    public PulseController(DeviceHost host) : base(host)
    {
        // OnUpdate polls only when this flag and the running flag are both true.
        this.isEnabled = true;
        // Settings is built before Driver. Its constructor calls SendPulse, which reads only the
        // mode, so Driver is not yet needed.
        this.Settings = new PulseController.PulseSettings(this);
        this.Driver = new SweepScanner(this);
        // The Substring(4, 2) below throws ArgumentOutOfRangeException if this descriptor has
        // fewer than six characters.
        string dataString = host.GetStringDescriptor(3);
        this.SetBuildDate(host.GetStringDescriptor(4));
        this.SetBuildTime(host.GetStringDescriptor(5));
        // If the combined text does not parse, buildTimestamp stays DateTime.MinValue, which makes the
        // Epoch comparison false.
        DateTime.TryParse(this.GetBuildDate() + StringTable.Lookup(1354052743) + this.GetBuildTime(), out this.buildTimestamp);
        // Spaces in the date and colons in the time become hyphens in the display name.
        this.SetDisplayName(StringTable.Lookup(1354061162) + this.GetBuildDate().Replace(' ', '-') + StringTable.Lookup(1354043310) + this.GetBuildTime().Replace(':', '-'));

        int serialPortSpeed;
        // The two characters at index 4 select the model code. Any other pair gives -1, after
        // which TimeBase returns 0 and the three current getters fall back to one shared entry.
        string code = dataString.Substring(4, 2);
        if (code == StringTable.Lookup(1354049681))
        {
            serialPortSpeed = 1;
        }
        else if (code == StringTable.Lookup(1354049667))
        {
            serialPortSpeed = 5;
        }
        else if (code == StringTable.Lookup(1354049645))
        {
            serialPortSpeed = 25;
        }
        else if (code == StringTable.Lookup(1354049631))
        {
            serialPortSpeed = 1000;
        }
        else
        {
            serialPortSpeed = -1;
        }
        this.SetModelCode(serialPortSpeed);

        // Handshake with device
        this.SendCommandWithInt<int>(PulseController.DeviceCommand.HANDSHAKE, -1);
    }

    public PulseController.OutputMode GetCurrentMode() => this.currentMode;

    protected void SetCurrentMode(PulseController.OutputMode mode) => this.currentMode = mode;

    /// <summary>
    /// Only gates the REQUEST_INFO polling in OnUpdate.
    /// </summary>
    public bool IsRunning() => this.enabled;

    public void SetRunning(bool value) => this.enabled = value;

    public int GetStepIndex() => this.stepIndex;

    protected void SetStepIndex(int value) => this.stepIndex = value;

    /// <summary>
    /// Sent only after the model code is set. The payload is the int32 -1.
    /// </summary>
    int IPulseDevice.CurrentSweepIndex() => this.GetStepIndex();

    public void AdvanceStep()
    {
        // At most one step per GOT_SNAPSHOT: that reply sets the flag, and it is cleared here
        // before anything is sent, so further calls do nothing until the next snapshot.
        if (!this.stepPending) return;
        this.stepPending = false;

        // Once the mode has left Sweep, the pending step ends the run by sending SLAM with None
        // instead of MANUAL_STEP.
        if (this.GetCurrentMode() != PulseController.OutputMode.Sweep)
        {
            ApplyMode(PulseController.OutputMode.None);
            return;
        }

        // Only a local count. The next GOT_SNAPSHOT overwrites it with the index the device
        // reports.
        int sweepStep = this.GetStepIndex();
        this.SetStepIndex(sweepStep + 1);

        this.SendCommand(PulseController.DeviceCommand.MANUAL_STEP);

        this.stepped?.Invoke(this, EventArgs.Empty);
    }

    public bool ApplyMode(PulseController.OutputMode mode)
    {
        // Layout: SLAM, the mode as int32, then a mode-specific payload. A value outside the enum
        // takes the default branch and sends the mode alone.
        using (CommandBuffer packet = this.CreateCommand(PulseController.DeviceCommand.SLAM))
        {
            packet.WriteEnumAsInt32(mode);
            switch (mode)
            {
                default:
                    break;
                case PulseController.OutputMode.Square:
                    this.Settings.WritePulse(packet);
                    break;
                case PulseController.OutputMode.Sweep:
                    // Sweep is refused and false is returned before any reset when State() equals 1.
                    // In that case the packet is disposed without being sent and the mode stays
                    // unchanged.
                    if (this.Driver.SweepSettings.State() == 1)
                    {
                        return false;
                    }
                    // Reset runs before AppendTo, so the settings written into the packet are read
                    // after the driver's reset.
                    this.Driver.Reset();
                    this.SetStepIndex(0);
                    this.Driver.SweepSettings.AppendTo(packet);
                    break;
                case PulseController.OutputMode.None:
                    this.SetRunning(true);
                    break;
            }
            // The mode is stored only after sending. If SendCommand throws, currentMode keeps its
            // old value and no true is returned.
            this.SendCommand(packet);
            this.SetCurrentMode(mode);
        }

        return true;
    }

    bool IPulseDevice.HasBuildTimestamp()
    {
        // Epoch is a public mutable static. While it is unassigned it is DateTime.MinValue, so any
        // successfully parsed timestamp counts.
        return this.buildTimestamp > PulseController.Epoch;
    }

    bool IPulseDevice.SupportsEnable() => true;

    bool IPulseDevice.SupportsReset() => true;

    bool IPulseDevice.SupportsDeviceInfo() => true;

    bool IPulseDevice.SupportsParallel() => true;

    bool IPulseDevice.IsSweeping() => this.GetCurrentMode() == PulseController.OutputMode.Sweep;

    bool IPulseDevice.IsActive() => this.GetCurrentMode() != PulseController.OutputMode.None;

    /// <summary>
    /// Matches the 8.3333331346580045E-09 s tick that SetTimings and WritePulse divide by (1 /
    /// 120e6 ≈ 8.333e-9).
    /// </summary>
    float IPulseDevice.ClockFrequency() => 120000000f;

    int IPulseDevice.SweepPulseCount() => Driver.SweepSettings.PulseCount;

    /// <summary>
    /// Also the number of samples per channel that a GOT_SNAPSHOT reply is read with.
    /// </summary>
    int IPulseDevice.MaxCode() => 4096;

    double IPulseDevice.TimeBase()
    {
        // Maps the model code set in the constructor. An unknown code (-1) returns 0.
        int serialPortSpeed = this.GetModelCode();
        switch (serialPortSpeed)
        {
            case 1:
                return 1.25;
            case 5:
                return 6.25;
            case 25:
                return 31.25;
            case 1000:
                return 150f;
        }
        return 0;
    }

    /// <summary>
    /// Both methods return the shared static arrays themselves, so writing into a returned array
    /// changes it for every controller.
    /// </summary>
    byte[] IPulseDevice.OutDigits() => PulseController.primaryPattern;

    byte[] IPulseDevice.InDigits() => PulseController.secondaryPattern;

    /// <summary>
    /// Each of these limits is parsed again from the string table on every call.
    /// </summary>
    Frequency IPulseDevice.MaxFrequency() => Frequency.Parse(StringTable.Lookup(1354061063));

    Frequency IPulseDevice.StandardFrequency() => Frequency.Parse(StringTable.Lookup(1354060532));

    Ratio IPulseDevice.MaxDutyRatio() => Ratio.Parse(StringTable.Lookup(1354060522));

    Ratio IPulseDevice.StandardDutyRatio() => Ratio.Parse(StringTable.Lookup(1354060508));

    Duration IPulseDevice.MaxPulseDuration() => Duration.Parse(StringTable.Lookup(1354061085));

    Duration IPulseDevice.StandardPulseDuration() => Duration.Parse(StringTable.Lookup(1354060496));

    ElectricCurrent IPulseDevice.MinCurrent()
    {
        // Model codes 5 and 25 share one minimum entry. SetCurrent calls both MinCurrent and
        // MaxCurrent on every change.
        int serialPortSpeed = this.GetModelCode();
        switch (serialPortSpeed)
        {
            case 1:
                return ElectricCurrent.Parse(StringTable.Lookup(1354060485));
            case 5:
                return ElectricCurrent.Parse(StringTable.Lookup(1354060474));
            case 25:
                return ElectricCurrent.Parse(StringTable.Lookup(1354060474));
            case 1000:
                return ElectricCurrent.Parse(StringTable.Lookup(1354060460));
        }
        return ElectricCurrent.Parse(StringTable.Lookup(1354060455));
    }

    ElectricCurrent IPulseDevice.MaxCurrent()
    {
        // The entry for model code 5 is the same one PulseSettings parses for its default current.
        int serialPortSpeed = this.GetModelCode();
        switch (serialPortSpeed)
        {
            case 1:
                return ElectricCurrent.Parse(StringTable.Lookup(1354060474));
            case 5:
                return ElectricCurrent.Parse(StringTable.Lookup(1354061209));
            case 25:
                return ElectricCurrent.Parse(StringTable.Lookup(1354060441));
            case 1000:
                return ElectricCurrent.Parse(StringTable.Lookup(1354060428));
        }
        return ElectricCurrent.Parse(StringTable.Lookup(1354060455));
    }

    ElectricCurrent IPulseDevice.StandardCurrent()
    {
        int serialPortSpeed = this.GetModelCode();
        switch (serialPortSpeed)
        {
            case 1:
                return ElectricCurrent.Parse(StringTable.Lookup(1354060416));
            case 5:
                return ElectricCurrent.Parse(StringTable.Lookup(1354060416));
            case 25:
                return ElectricCurrent.Parse(StringTable.Lookup(1354060416));
            case 1000:
                return ElectricCurrent.Parse(StringTable.Lookup(1354060474));
        }
        return ElectricCurrent.Parse(StringTable.Lookup(1354060455));
    }

    public void RequestInfo()
    {
        // The first call always sends because infoRequested starts false. After that, with the
        // last request at tick 5000, a call at 5600 is skipped (600 < 1000) and one at 6000 sends.
        // In the default unchecked context the subtraction stays correct when TickCount wraps.
        if (this.infoRequested && Environment.TickCount - this.lastInfoRequestTick < 1000)
        {
            return;
        }
        this.infoRequested = true;
        this.lastInfoRequestTick = Environment.TickCount;
        this.SendCommand(PulseController.DeviceCommand.REQUEST_INFO);
    }

    public void RequestSnapshot()
    {
        this.SendCommand(PulseController.DeviceCommand.REQUEST_SNAPSHOT);
    }

    public void ResetDevice()
    {
        this.SendCommand(PulseController.DeviceCommand.RESET_DEVICE);
    }

    public void SetCurrent(ElectricCurrent current)
    {
        // Both bounds are inclusive. The check runs in every mode, and nothing is sent when it
        // throws.
        if (current < ((IPulseDevice)this).MinCurrent() || current > ((IPulseDevice)this).MaxCurrent())
        {
            throw new ArgumentException(StringTable.Lookup(1354060405));
        }
        // Outside square mode the value is only checked. PulseSettings stores it, and WritePulse
        // carries it with the next square start.
        if (this.GetCurrentMode() == PulseController.OutputMode.Square)
        {
            this.SendCommandWithUInt<uint>(PulseController.DeviceCommand.SET_CURRENT, (uint)current.Milliamperes);
        }
    }

    public void SetTimings(Duration onTime, Duration offTime, Duration riseTime, Duration fallTime)
    {
        // The four ranges are checked in order and the first failure throws, so nothing is sent
        // unless all four pass. Each message is formatted with that timing's min and max.
        if (onTime < onTimeMin || onTime > onTimeMax)
        {
            throw new ArgumentException(string.Format(StringTable.Lookup(1354061449), StringTable.Lookup(1354060327), onTimeMin, onTimeMax), StringTable.Lookup(1354060313));
        }
        if (offTime < offTimeMin || offTime > offTimeMax)
        {
            throw new ArgumentException(string.Format(StringTable.Lookup(1354061449), StringTable.Lookup(1354060300), offTimeMin, offTimeMax), StringTable.Lookup(1354060295));
        }
        if (riseTime < riseTimeMin || riseTime > riseTimeMax)
        {
            throw new ArgumentException(string.Format(StringTable.Lookup(1354061449), StringTable.Lookup(1354060794), riseTimeMin, riseTimeMax), StringTable.Lookup(1354060782));
        }
        if (fallTime < fallTimeMin || fallTime > fallTimeMax)
        {
            throw new ArgumentException(string.Format(StringTable.Lookup(1354061449), StringTable.Lookup(1354060769), fallTimeMin, fallTimeMax), StringTable.Lookup(1354060757));
        }
        // Sent in Square and in Sweep, but not while the output is None.
        if (this.GetCurrentMode() != PulseController.OutputMode.None)
        {
            using (CommandBuffer packet = this.CreateCommand(PulseController.DeviceCommand.SET_TIME))
            {
                packet.WriteDoubleAsInt32(onTime.Nanoseconds * 0.000000001 / 8.3333331346580045E-09);
                packet.WriteDoubleAsInt32(offTime.Nanoseconds * 0.000000001 / 8.3333331346580045E-09);
                packet.WriteDoubleAsInt32(riseTime.Nanoseconds * 0.000000001 / 8.3333331346580045E-09);
                packet.WriteDoubleAsInt32(fallTime.Nanoseconds * 0.000000001 / 8.3333331346580045E-09);
                this.SendCommand(packet);
            }
        }
    }

    public double ComputeEnergy(PulseController.OutputMode mode)
    {
        // Any mode other than Square gives 0.
        if (mode != PulseController.OutputMode.Square)
        {
            return 0.0;
        }
        double num = this.GetDutyFactor();
        ElectricCurrent electricCurrent = this.Settings.Current;
        double num2 = num * electricCurrent.Amperes;
        // Rise and fall count half toward the active time. Example: on 8000 ns, off 10000 ns, rise
        // and fall 1000 ns each give active 9000 and period 20000, so ratio 0.45. With duty factor
        // 2 and 1 A the result is 2 × 1 × 0.45 = 0.9.
        double activeTime = (double)this.Settings.OnTime.Nanoseconds
            + 0.5 * (double)this.Settings.FallTime.Nanoseconds
            + 0.5 * (double)this.Settings.RiseTime.Nanoseconds;
        double period = (double)this.Settings.OnTime.Nanoseconds
            + (double)this.Settings.OffTime.Nanoseconds
            + (double)this.Settings.RiseTime.Nanoseconds
            + (double)this.Settings.FallTime.Nanoseconds;
        return num2 * (activeTime / period);
    }

    /// <summary>
    /// One reply of the device a transfer; its first byte is the command it belongs to.
    /// REQUEST_INFO (also the answer to HANDSHAKE) carries six floats: the duty factor, the
    /// primary, secondary and tertiary ratios, the base level and the reference level.
    /// MANUAL_STEP tells, with its int32 index, that a step of the sweep is done, and its snapshot
    /// is asked for. GOT_SNAPSHOT carries the step's index and its samples, MaxCode() 12-bit values
    /// of each of the three channels, one channel after the other: the frame is recorded and the
    /// next step is pending, taken at once unless the sweep is manual. The device waits for
    /// MANUAL_STEP after every step, the last one included. SLAM tells that the run ended, with a
    /// FaultCode and the count of steps done. INVALID refuses a command, with a UsbErrorCodes and
    /// an LSErrorCode. Any other reply raises the error event.
    /// </summary>
    internal override void OnMessageReceived(object sender, ContextEventArgs e)
    {
        BinaryStreamReader reader = e.GetContext();
        // The command byte is read as signed so that 0xFF maps to INVALID (-1).
        switch ((PulseController.DeviceCommand)(sbyte)reader.ReadByte())
        {
            case PulseController.DeviceCommand.REQUEST_INFO:
                this.SetDutyFactor(reader.ReadSingle());
                this.SetPrimaryRatio(reader.ReadSingle());
                this.SetSecondaryRatio(reader.ReadSingle());
                this.SetTertiaryRatio(reader.ReadSingle());
                this.SetBaseLevel(reader.ReadSingle());
                this.SetReferenceLevel(reader.ReadSingle());
                break;
            case PulseController.DeviceCommand.MANUAL_STEP:
                // The step index is read and dropped. The index kept is the one from the following
                // GOT_SNAPSHOT.
                reader.ReadInt32();
                this.RequestSnapshot();
                break;
            case PulseController.DeviceCommand.GOT_SNAPSHOT:
                this.SetStepIndex(reader.ReadInt32());
                // Read channel after channel: 3 × 4096 UInt16 values, 24576 bytes after the int32
                // index.
                ushort[][] data = new ushort[3][];
                for (int channel = 0; channel < data.Length; channel++)
                {
                    data[channel] = new ushort[((IPulseDevice)this).MaxCode()];
                    for (int i = 0; i < data[channel].Length; i++)
                    {
                        data[channel][i] = reader.ReadUInt16();
                    }
                }
                this.Driver.RecordPoint(data);
                // Set before either branch so that AdvanceStep, whether called here or later by
                // the caller after a manual step, sends exactly one MANUAL_STEP.
                this.stepPending = true;
                if (this.Driver.SweepSettings.Manual)
                {
                    this.stepped?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    this.AdvanceStep();
                }
                break;
            case PulseController.DeviceCommand.SLAM:
                // Read into a local first so the fault is taken before the step count; the reply's
                // field order is fault, then count.
                PulseController.FaultCode fault = (PulseController.FaultCode)reader.ReadInt32();
                this.faultRaised?.Invoke(this, (fault, reader.ReadInt32()));
                this.finished?.Invoke(this, EventArgs.Empty);
                break;
            case PulseController.DeviceCommand.INVALID:
                // The second int32 is passed on raw in the tuple.
                PulseController.UsbErrorCodes error = (PulseController.UsbErrorCodes)reader.ReadInt32();
                this.usbErrorRaised?.Invoke(this, (error, reader.ReadInt32()));
                break;
            default:
                this.errorRaised?.Invoke(this, EventArgs.Empty);
                break;
        }
    }

    internal override void OnUpdate()
    {
        if (!this.isEnabled)
        {
            return;
        }
        // The running flag, set by SetRunning, decides whether REQUEST_INFO is polled, subject to
        // its one-second throttle.
        if (this.enabled)
        {
            this.RequestInfo();
        }
    }

    /// <summary>
    /// The caller owns the returned buffer and must dispose it; every caller here does so with
    /// using.
    /// </summary>
    internal CommandBuffer CreateCommand(PulseController.DeviceCommand command)
    {
        return new CommandBuffer(command, 0);
    }

    /// <summary>
    /// Sends a packet with no payload. Used for REQUEST_INFO, REQUEST_SNAPSHOT, RESET_DEVICE and
    /// MANUAL_STEP.
    /// </summary>
    internal void SendCommand(PulseController.DeviceCommand command)
    {
        using (CommandBuffer packet = this.CreateCommand(command))
        {
            this.SendCommand(packet);
        }
    }

    /// <summary>
    /// Only Int16 and Int32 are accepted as T. Any other type throws before sending. Each writes the
    /// value at its own width.
    /// </summary>
    internal void SendCommandWithInt<T>(PulseController.DeviceCommand command, int value)
    {
        TypeCode typeCode;
        using (CommandBuffer packet = this.CreateCommand(command))
        {
            switch (typeCode = Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.Int16:
                    // The cast keeps the low 16 bits, so 70000 goes out as 4464.
                    packet.WriteInt16((short)value);
                    break;
                case TypeCode.Int32:
                    packet.WriteInt32(value);
                    break;
                default:
                    throw new ArgumentException(StringTable.Lookup(1354049616),
                        StringTable.Lookup(1354060744));
            }
            this.SendCommand(packet);
        }
    }

    /// <summary>
    /// Used for SET_CURRENT with UInt32. A T other than the two listed throws before sending, and
    /// the using block still disposes the packet.
    /// </summary>
    internal void SendCommandWithUInt<T>(PulseController.DeviceCommand command, uint value)
    {
        TypeCode typeCode;
        using (CommandBuffer packet = this.CreateCommand(command))
        {
            switch (typeCode = Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.UInt16:
                    packet.WriteUInt32(value);
                    break;
                case TypeCode.UInt32:
                    packet.WriteUInt32(value);
                    break;
                default:
                    throw new ArgumentException(StringTable.Lookup(1354049616),
                        StringTable.Lookup(1354060739));
            }
            this.SendCommand(packet);
        }
    }

    private static readonly byte[] primaryPattern;

    private static readonly byte[] secondaryPattern;

    internal bool isEnabled;

    /// <summary>
    /// Stays 2 until the first REQUEST_INFO reply.
    /// </summary>
    private double dutyFactor = 2d;

    private double primaryRatio;

    private double secondaryRatio;

    private double tertiaryRatio;

    private double baseLevel;

    /// <summary>
    /// Together with lastInfoRequestTick, this throttles RequestInfo to one send per 1000 ms.
    /// </summary>
    private bool infoRequested;

    private int lastInfoRequestTick;

    public SweepScanner Driver;

    private double referenceLevel;

    public int Repeats;

    public List<byte> Payload;

    private EventHandler<EventArgs> errorRaised;

    private EventHandler<EventArgs> stepped;

    private EventHandler<ValueTuple<PulseController.UsbErrorCodes, int>> usbErrorRaised;

    private EventHandler<ValueTuple<PulseController.FaultCode, int>> faultRaised;

    private EventHandler<EventArgs> finished;

    /// <summary>
    /// Defaults to None, so new timings are not sent until ApplyMode starts an output.
    /// </summary>
    private PulseController.OutputMode currentMode;

    /// <summary>
    /// Set by GOT_SNAPSHOT and cleared by AdvanceStep.
    /// </summary>
    private bool stepPending;

    private int stepIndex;

    /// <summary>
    /// Compared with buildTimestamp in HasBuildTimestamp.
    /// </summary>
    public static DateTime Epoch;

    public PulseController.PulseSettings Settings;

    /// <summary>
    /// Assigned once in the static constructor. SetTimings checks each timing inclusively against
    /// its own min and max.
    /// </summary>
    private static readonly Duration onTimeMin;

    private static readonly Duration onTimeMax;

    private static readonly Duration offTimeMin;

    private static readonly Duration offTimeMax;

    private static readonly Duration riseTimeMin;

    private static readonly Duration riseTimeMax;

    private static readonly Duration fallTimeMin;

    private static readonly Duration fallTimeMax;
}
