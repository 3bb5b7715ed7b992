/*
 * Drives a device through a command channel. Each setter checks its argument, records it and sends
 * one command carrying it, while received packets update readiness, mode and the measured current,
 * temperature and voltages. When a text identity packet arrives, OnMessageReceived marks the
 * device ready and pushes default settings. After that, each OnUpdate call sends the next of three
 * measurement requests, and their replies come back through OnMessageReceived.
 */
using System;

public sealed class DeviceController : DeviceDriver
{
    /// <summary>
    /// Position in the three-step request cycle of OnUpdate.
    /// </summary>
    internal byte commandIndex;

    internal bool isReady;

    public DeviceController(DeviceHost host) : base(host)
    {
    }

    public override short Frequency() => GetFrequencyForCdacLevel();

    /// <summary>
    /// Maps the level from GetPhaseSetting to a fixed table entry covering levels 5 to 75 in steps
    /// of 5; for example, 25 gives 219. Any other level gives -1.
    /// </summary>
    private short GetFrequencyForCdacLevel()
    {
        var level = GetPhaseSetting();
        switch (level)
        {
            case 5: return 34;
            case 10: return 80;
            case 15: return 127;
            case 20: return 172;
            case 25: return 219;
            case 30: return 266;
            case 35: return 313;
        }
        switch (level)
        {
            case 40: return 361;
            case 45: return 408;
            case 50: return 456;
            case 55: return 505;
            case 60: return 553;
            case 65: return 601;
            case 70: return 659;
            case 75: return 709;
        }

        return -1;
    }

    /// <summary>
    /// Accepts only 5 to 75 in steps of 5, which are the levels the lookup table covers. The range
    /// is checked first, so 3 reports the range error and 12 reports the step error.
    /// </summary>
    public override short PhaseAngle(int dutyCycle)
    {
        const int minValue = 5, maxValue = 75;
        const string paramName = "Duty cycle value";

        if (dutyCycle < minValue || dutyCycle > maxValue)
        {
            throw new ArgumentOutOfRangeException(paramName, $"The Duty Cycle must be between {minValue} and {maxValue} percent.");
        }

        if (dutyCycle % 5 != 0)
        {
            throw new ArgumentOutOfRangeException("Duty cycle value", "The Duty Cycle value must be a multiple of 5.");
        }

        // The setting is recorded before the command goes out, so it changes even if sending
        // throws.
        phaseSetting = (short)dutyCycle;
        using (var command = CreateCommand(CommandId.AdjustCDAC))
        {
            command.WriteInt64AsInt32(dutyCycle);
            SendCommand(command);
        }
        return GetFrequencyForCdacLevel();
    }

    public override void DutyCycle(int frequencyMultiplier)
    {
        const int minValue = 0, maxValue = 16;
        const string paramName = "Frequency multiplier";

        if (frequencyMultiplier < minValue || frequencyMultiplier > maxValue)
        {
            throw new ArgumentOutOfRangeException(paramName, string.Format("Must be between {0} and {1}", minValue, maxValue));
        }

        dutyCycleSetting = (short)frequencyMultiplier;
        using (var command = CreateCommand(CommandId.SetDutyCycle))
        {
            command.WriteInt64AsInt32(frequencyMultiplier);
            SendCommand(command);
        }
    }

    public override void Frequency(int frequency)
    {
        const int minValue = 100, maxValue = 2500;
        const string paramName = "Frequency adjust";

        if (frequency < minValue || frequency > maxValue)
        {
            throw new ArgumentOutOfRangeException(paramName, string.Format("Must be between {0} and {1}", minValue, maxValue));
        }

        frequencySetting = (short)frequency;
        using (var command = CreateCommand(CommandId.FrequencyAdjust))
        {
            // The device receives the frequency in hundreds, truncated by integer division: 2500
            // sends 25 and 150 sends 1.
            command.WriteInt64AsInt32(frequencySetting / 100);
            SendCommand(command);
        }
    }

    public override void SlewRate(int slewAdjustment)
    {
        // Only the six listed values pass. Anything else, such as 0 or 3, throws before any
        // setting changes.
        switch (slewAdjustment)
        {
            case 1:
            case 2:
            case 5:
            case 10:
            case 20:
            case 50:
                break;
            default:
                throw new ArgumentOutOfRangeException("Slew adjustment", "The slew adjustment value must be 1, 2, 5, 10, 20, or 50");
        }

        slewRateSetting = (short)slewAdjustment;
        using (var command = CreateCommand(CommandId.SlewAdjustment))
        {
            command.WriteInt64AsInt32(slewAdjustment);
            SendCommand(command);
        }
    }

    internal override void OnMessageReceived(object sender, ContextEventArgs args)
    {
        var packet = args.GetContext();
        // The first byte is read and discarded; the second selects the response type.
        packet.ReadByte();
        var command = (ResponseType)packet.ReadByte();
        switch (command)
        {
            case ResponseType.TextIdentity:
                {
                    isReady = true;
                    isTextProtocol = true;

                    // A one-character mode is followed by fields of 2, 2, 2 and 3 characters,
                    // which are read only to move past them.
                    var mode = packet.ReadRawString(1);

                    packet.ReadRawString(2);
                    packet.ReadRawString(2);
                    packet.ReadRawString(2);
                    packet.ReadRawString(3);

                    // These defaults are sent in this order on every identity reply, each going
                    // through its setter's own check and command.
                    DutyCycle(1);
                    Frequency(100);
                    SlewRate(5);
                    PhaseAngle(5);

                    if (mode == null)
                    {
                        break;
                    }

                    // Only the two listed mode strings change deviceState; any other value leaves
                    // it as it was.
                    switch (mode)
                    {
                        case "AdELILspA":
                            deviceState = DeviceState.Continuous;
                            break;
                        case "AdELILspB":
                            deviceState = DeviceState.Sweep;
                            break;
                    }

                    break;
                }
            case ResponseType.Current:
                {
                    // Five characters are parsed with the current culture. If parsing fails, the
                    // previous reading is kept.
                    if (double.TryParse(packet.ReadRawString(5), out double value1))
                    {
                        current = value1;
                    }

                    break;
                }
            case ResponseType.Temperature:
                {
                    if (double.TryParse(packet.ReadRawString(5), out double value1))
                    {
                        temperature = value1;
                    }

                    break;
                }
            case ResponseType.Voltage:
                {
                    // Both voltages must parse or neither is stored. If the first fails, the &&
                    // skips reading the second field.
                    if (double.TryParse(packet.ReadRawString(5), out double value1) &&
                        double.TryParse(packet.ReadRawString(5), out double value2))
                    {
                        inputVoltage = value1;
                        outputVoltage = value2;
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Sends one request per call, in the order current, temperature, voltage, then starts over.
    /// For example, at index 2 it sends the voltage request, the increment gives 3 and the reset
    /// gives 0. Nothing is sent until the identity reply has set both flags.
    /// </summary>
    internal override void OnUpdate()
    {
        if (!isReady || !isTextProtocol)
        {
            return;
        }

        switch (commandIndex++)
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

        if (commandIndex >= 3)
        {
            commandIndex = 0;
        }
    }
}
