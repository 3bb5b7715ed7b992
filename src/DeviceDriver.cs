/// <summary>
/// The base of the waveform family (DeviceController, WaveformDriver, ChartSource,
/// TrackingController): devices driven by four settings -- the CDAC level, duty cycle, frequency
/// and slew rate -- each sent as its own command, and run in one output mode at a time. A command
/// is its code byte and, for a setting, the value. A reply is a skipped byte and a code byte, then
/// the reply's fields: the identity, the four readings (current, temperature, input and output
/// voltage; as 5-character text polled one at a time, or binary all at once), or a waveform
/// header that announces raw 256-byte blocks of samples. The readers return the last readings, in
/// the order the device is polled for them.
/// </summary>
public abstract class DeviceDriver : DeviceBase
{
    protected DeviceState deviceState;

    protected bool isTextProtocol;

    protected short firmwareVersion;

    protected short phaseSetting;

    protected short dutyCycleSetting;

    protected short frequencySetting;

    protected short slewRateSetting;

    protected double current;

    protected double temperature;

    protected double inputVoltage;

    protected double outputVoltage;

    protected DeviceDriver(DeviceHost host) : base(host)
    {
    }

    internal enum CommandId : byte
    {
        RequestModel = 1,
        AdjustCDAC = 2,
        SetDutyCycle = 3,
        FrequencyAdjust = 4,
        SlewAdjustment = 5,
        RequestCurrent = 6,
        RequestTemperature = 7,
        RequestVoltage = 8,
        Start = 9,
        Sweep = 10,
        Burst = 11,
        Stop = 12,
    }

    internal enum ResponseType : byte
    {
        TextIdentity = 1,
        BinaryIdentity = 2,
        Current = 3,
        Temperature = 4,
        Voltage = 5,
        Measurements = 6,
        WaveformHeader = 7,
        Samples = 8,
    }

    /// <summary>
    /// What the device makes of its CDAC level, by the model's own table.
    /// </summary>
    public abstract short Frequency();

    /// <summary>
    /// Sets the CDAC level and returns Frequency() for it.
    /// </summary>
    public abstract short PhaseAngle(int value);

    public abstract void DutyCycle(int value);

    public abstract void Frequency(int value);

    public abstract void SlewRate(int value);

    public DeviceState GetState()
    {
        return deviceState;
    }

    public short GetPhaseSetting()
    {
        return phaseSetting;
    }

    public short GetDutyCycleSetting()
    {
        return dutyCycleSetting;
    }

    public short GetFrequencySetting()
    {
        return frequencySetting;
    }

    public short GetSlewRateSetting()
    {
        return slewRateSetting;
    }

    public double ReadPhaseAngle()
    {
        return current;
    }

    public double ReadDutyCycle()
    {
        return temperature;
    }

    public double ReadSlewRate()
    {
        return inputVoltage;
    }

    public double ReadFrequency()
    {
        return outputVoltage;
    }

    /// <summary>
    /// Each mode starts from Idle only; the state changes before its command goes out.
    /// </summary>
    public virtual void StartContinuous()
    {
        Start(DeviceState.Continuous, CommandId.Start);
    }

    public virtual void StartSweep()
    {
        Start(DeviceState.Sweep, CommandId.Sweep);
    }

    public void StartBurst()
    {
        Start(DeviceState.Burst, CommandId.Burst);
    }

    /// <summary>
    /// A running device is stopped and becomes Idle once the command has gone out.
    /// </summary>
    public virtual void Stop()
    {
        if (deviceState == DeviceState.Idle)
        {
            return;
        }
        SendCommand(CommandId.Stop);
        deviceState = DeviceState.Idle;
    }

    internal CommandBuffer CreateCommand(CommandId command)
    {
        return new CommandBuffer(command, 0);
    }

    internal void SendCommand(CommandId command)
    {
        using (CommandBuffer buffer = CreateCommand(command))
        {
            SendCommand(buffer);
        }
    }

    private void Start(DeviceState mode, CommandId command)
    {
        if (deviceState != DeviceState.Idle)
        {
            return;
        }
        deviceState = mode;
        SendCommand(command);
    }
}
