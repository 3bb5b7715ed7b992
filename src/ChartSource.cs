/*
 * Drives a device through the Idle, Continuous and Sweep states and sends each change as a command
 * through the base driver's SendCommand and CreateCommand. Each setter validates its value and
 * stores it in a base-class settings field before sending it, so StartContinuous can send the
 * stored values again. Incoming messages update the measured current, temperature and voltages. An
 * identity message turns on polling, after which each OnUpdate call sends the next of three
 * queries in turn.
 */
using System;

/// <summary>
/// Runs the device through the state in deviceState. StartContinuous and StartSweep act only from
/// Idle, and Stop acts from any other state. Each setter range-checks its value, stores it and
/// sends one command.
/// </summary>
public sealed class ChartSource : DeviceDriver
{
    /// <summary>
    /// Position in the three-step poll cycle; between OnUpdate calls it stays between 0 and 2.
    /// </summary>
    internal byte phaseIndex;
    /// <summary>
    /// Only an identity message sets this; until then OnUpdate sends nothing.
    /// </summary>
    internal bool isConfigured;

    public ChartSource(DeviceHost host) : base(host)
    {
    }

    /// <inheritdoc/>
    public override short Frequency()
    {
        // Derived from the stored phase, not from frequencySetting: phase 10 gives 15, and the
        // maximum phase 255 gives 382.5, which the cast truncates to 382.
        return (short)(phaseSetting * 1.5);
    }

    /// <inheritdoc/>
    public override void StartContinuous()
    {
        // Calls made while the device is already running do nothing, so Start goes out at most
        // once until Stop returns the state to Idle.
        if (deviceState != DeviceState.Idle)
        {
            return;
        }
        // The state becomes Continuous before Start is sent. If a stored value read below is out of
        // range, the setter throws after Start has already gone out.
        deviceState = DeviceState.Continuous;
        SendCommand(CommandId.Start);
        // Sends again the values stored by earlier setter calls or by the identity defaults, in
        // the order duty cycle, frequency, phase, slew rate.
        DutyCycle(GetDutyCycleSetting());
        Frequency(GetFrequencySetting());
        PhaseAngle(GetPhaseSetting());
        SlewRate(GetSlewRateSetting());
    }

    /// <inheritdoc/>
    public override void StartSweep()
    {
        if (deviceState != DeviceState.Idle)
        {
            return;
        }
        deviceState = DeviceState.Sweep;
        SendCommand(CommandId.Sweep);
    }

    /// <inheritdoc/>
    public override void Stop()
    {
        // From any running state, Stop is sent first and only then does the state return to Idle;
        // from Idle nothing is sent.
        if (deviceState == DeviceState.Idle)
        {
            return;
        }
        SendCommand(CommandId.Stop);
        deviceState = DeviceState.Idle;
    }

    #region Set Values
    /// <inheritdoc/>
    public override short PhaseAngle(int value)
    {
        int lowerBound = 1;
        int upperBound = 255;
        // Validations
        if (value < lowerBound || value > upperBound)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050432), string.Format(StringTable.Lookup(1354050832), lowerBound, upperBound));
        }
        // The value is stored before the command is built, so if sending throws, the stored phase
        // already holds the new value.
        phaseSetting = (short)value;
        using (CommandBuffer buffer = CreateCommand(CommandId.AdjustCDAC))
        {
            buffer.WriteInt64AsInt32(value);
            SendCommand(buffer);
        }
        // Returns the derived figure for the new phase, so PhaseAngle(100) returns 150.
        return Frequency();
    }

    /// <inheritdoc/>
    public override void DutyCycle(int value)
    {
        int lowerBound = 0;
        int upperBound = 255;
        // Validations
        if (value < lowerBound || value > upperBound)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050432), string.Format(StringTable.Lookup(1354050832), lowerBound, upperBound));
        }
        dutyCycleSetting = (short)value;
        using (CommandBuffer buffer = CreateCommand(CommandId.SetDutyCycle))
        {
            buffer.WriteInt64AsInt32(value);
            SendCommand(buffer);
        }
    }

    /// <inheritdoc/>
    public override void Frequency(int value)
    {
        int lowerBound = 100;
        int upperBound = 25500;
        // Validations
        if (value < lowerBound || value > upperBound)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050432), string.Format(StringTable.Lookup(1354050832), lowerBound, upperBound));
        }
        // The full value is stored, but the command carries it divided by 100 with integer
        // division: 2550 is sent as 25, and every value from 100 to 199 is sent as 1.
        frequencySetting = (short)value;
        using (CommandBuffer buffer = CreateCommand(CommandId.FrequencyAdjust))
        {
            buffer.WriteInt64AsInt32(frequencySetting / 100);
            SendCommand(buffer);
        }
    }

    /// <inheritdoc/>
    public override void SlewRate(int value)
    {
        int lowerBound = 0;
        int upperBound = 255;
        // Validations
        if (value < lowerBound || value > upperBound)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050432), string.Format(StringTable.Lookup(1354050832), lowerBound, upperBound));
        }
        slewRateSetting = (short)value;
        using (CommandBuffer buffer = CreateCommand(CommandId.SlewAdjustment))
        {
            buffer.WriteInt64AsInt32(value);
            SendCommand(buffer);
        }
    }
    #endregion

    /// <inheritdoc/>
    internal override void OnMessageReceived(object sender, ContextEventArgs e)
    {
        BinaryStreamReader reader = e.GetContext();
        // The first byte is skipped and the second selects the response kind; a kind matching no
        // case leaves all state unchanged.
        reader.ReadByte();
        ResponseType code = (ResponseType)reader.ReadByte();
        switch (code)
        {
            case ResponseType.Current:
                {
                    double current;
                    // Each reading is a five-character text field; if it fails to parse as a
                    // double, the previous value is kept.
                    if (double.TryParse(reader.ReadRawString(5), out current))
                    {
                        this.current = current;
                    }
                    break;
                }
            case ResponseType.Temperature:
                {
                    double temperature;
                    if (double.TryParse(reader.ReadRawString(5), out temperature))
                    {
                        this.temperature = temperature;
                    }
                    break;
                }
            case ResponseType.Voltage:
                {
                    double first;
                    double second;
                    // Both voltages change together or not at all, and because && short-circuits,
                    // the second field is read only when the first one parsed.
                    if (double.TryParse(reader.ReadRawString(5), out first) && double.TryParse(reader.ReadRawString(5), out second))
                    {
                        inputVoltage = first;
                        outputVoltage = second;
                    }
                    break;
                }
            case ResponseType.TextIdentity:
                {
                    // Both flags must be set before OnUpdate starts polling.
                    isConfigured = true;
                    isTextProtocol = true;
                    // One character gives the mode; the 2, 2, 2 and 3 characters after it are read
                    // and discarded so the reader moves past them.
                    string mode = reader.ReadRawString(1);
                    reader.ReadRawString(2);
                    reader.ReadRawString(2);
                    reader.ReadRawString(2);
                    reader.ReadRawString(3);
                    // Every identity message resends these defaults. Frequency 100 goes on the wire
                    // as 1.
                    DutyCycle(1);
                    Frequency(100);
                    SlewRate(5);
                    PhaseAngle(1);
                    // A mode matching neither string leaves deviceState as it was.
                    if (mode == StringTable.Lookup(1354050378))
                    {
                        deviceState = DeviceState.Continuous;
                    }
                    else if (mode == StringTable.Lookup(1354050370))
                    {
                        deviceState = DeviceState.Sweep;
                    }
                    break;
                }
        }
    }

    /// <inheritdoc/>
    internal override void OnUpdate()
    {
        if (!isConfigured || !isTextProtocol)
        {
            return;
        }
        // One query is sent per call, in the order current, temperature, voltage. Polling stays
        // off until an identity message sets both flags.
        switch (phaseIndex++)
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
        if (phaseIndex >= 3)
        {
            phaseIndex = 0;
        }
    }
}
